/*
 * Feed source kinds, numbered from Facebook 0 to Tumblr 10 in declaration order.
 */
namespace Bellalix.Models.ModelClient
{
    public enum FeedsTypes
    {
        Facebook,
        Instagram,
        Twitter,
        Youtube,
        Printerst,
        Snapchat,
        Spotify,
        Pandora,
        Soundcloud,
        Vine,
        Tumblr
    }
}
