/*
 * Plain holder that pairs a download id with its location and source URL. The constructor sets all
 * three, and each stays mutable afterwards.
 */
namespace Bellalix.Services.Download
{
    public class DownloadItem
    {
        public DownloadItem(string id, string location, string urlDownload)
        {
            Id = id;
            Location = location;
            Url = urlDownload;
        }

        public string Id { get; set; }
        public string Location { get; set; }
        public string Url { get; set; }
    }
}
