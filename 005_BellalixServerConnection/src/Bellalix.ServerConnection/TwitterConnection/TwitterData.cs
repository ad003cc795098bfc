namespace Bellalix.ServerConnection.TwitterConnection
{
    public static class TwitterData
    {
        public const string ConsumerKey = "selvavik";

        public const string ConsumerSecret = "selvavik";
    }
}
