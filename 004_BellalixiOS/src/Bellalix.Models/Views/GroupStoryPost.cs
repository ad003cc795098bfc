/*
 * Multi-network post for grouped stories that adds cover image and video URLs, a logo, the owning
 * user and a microformat type.
 */
using Bellalix.Models.Channels;

namespace Bellalix.Models.Views
{
    public class GroupStoryPost : MultiNetworkPostBase
    {
        public string CoverImageUrl { get; set; }

        public string CoverVideoUrl { get; set; }

        public string LogoUrl { get; set; }

        public User Owner { get; set; }

        public MicroformatType MicroformatType { get; set; }
    }
}
