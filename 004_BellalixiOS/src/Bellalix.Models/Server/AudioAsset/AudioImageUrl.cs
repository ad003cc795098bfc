/*
 * Describes one image URL, with an optional size, tied to an audio id and an integer audio type.
 */
namespace Bellalix.Models.Server.AudioAsset
{
    public class AudioImageUrl
    {
        public int? size { get; set; }
        public string imageUrl { get; set; }
        public long audioId { get; set; }
        public int audioType { get; set; }
    }
}
