/*
 * Offline track record pairing a track id with its download key and offline transaction id.
 */
namespace Bellalix.Models.Music.New
{
    public class TrackOffline
    {
        public string Id { get; set; }

        public string DownloadKey { get; set; }

        public string OfflineTransactionId { get; set; }
    }
}
