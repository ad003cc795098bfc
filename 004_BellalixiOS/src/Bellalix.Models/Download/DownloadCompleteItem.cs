/*
 * Result of one download: the item id and whether it succeeded, both passed to the constructor.
 */
namespace Bellalix.Models.Download
{
    public class DownloadCompleteItem
    {
        public DownloadCompleteItem(string id, bool succes)
        {
            Id = id;
            Success = succes;
        }

        public bool Success { get; set; }

        public string Id { get; set; }
    }
}
