/*
 * Asset typed as Music, adding the artist name, an availability flag, an external id, a sort order
 * and a lyrics flag.
 */
namespace Bellalix.Models.Channels
{
    public class TrackAsset : AssetBase
    {
        public TrackAsset()
        {
            Type = AssetType.Music;
        }

        public string ArtistName { get; set; }

        public bool Available { get; set; }

        public string ExternalId { get; set; }

        public int Order { get; set; }

        public bool Lyrics { get; set; }
    }
}
