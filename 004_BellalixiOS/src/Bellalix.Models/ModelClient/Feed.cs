/*
 * Describes a social feed entry and maps its network to an icon name for each platform. ImageIOS
 * returns a path under nodpi, and ImageAndroid returns a plain resource name. Both getters
 * recompute the name from SocialNetwork on every read.
 */
using Bellalix.Models.Views;

namespace Bellalix.Models.ModelClient
{
    public class Feed
    {
        public SocialNetworkType SocialNetwork { get; set; }

        public string UserName { get; set; }

        public string Id { get; set; }

        public string Image { get; set; }

        public string ImageIOS
        {
            get
            {
                // Only Facebook, Twitter, Instagram and Youtube have an iOS icon name.
                switch (this.SocialNetwork)
                {
                    case SocialNetworkType.Facebook:
                        {
                            return "nodpi/icFacebookDark";
                        }

                    case SocialNetworkType.Twitter:
                        {
                            return "nodpi/icTwitterDark";
                        }

                    case SocialNetworkType.Instagram:
                        {
                            return "nodpi/icInstagramDark";
                        }

                    case SocialNetworkType.Youtube:
                        {
                            return "nodpi/icYoutubeDark";
                        }

                    // Every other SocialNetworkType value lands here and yields an empty string,
                    // which callers receive instead of an icon name.
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
        }

        public string ImageAndroid
        {
            get
            {
                // Covers the same four networks as ImageIOS; a network added to one switch and not
                // the other gets an icon on only one platform.
                switch (this.SocialNetwork)
                {
                    case SocialNetworkType.Facebook:
                        {
                            return "facebookfeed";
                        }

                    case SocialNetworkType.Twitter:
                        {
                            return "twitterfeed";
                        }

                    case SocialNetworkType.Instagram:
                        {
                            return "instagramfeed";
                        }

                    case SocialNetworkType.Youtube:
                        {
                            return "youtubefeed";
                        }

                    default:
                        {
                            return string.Empty;
                        }
                }
            }
        }
    }
}
