/*
 * Holds the two application credential strings as mutable static fields.
 */
namespace Bellalix.ServerConnection.TwitterConnection
{
    public static class TwitterData
    {
        public static string ConsumerKey = "selvavik";

        public static string ConsumerSecret = "selvavik";
    }
}
