// Stand-in for LinqToTwitter 4.x: the TwitterContext the Twitter classes of Bellalix.ServerConnection pass around
// (the API address and the signed-in user's OAuth token; requests are made by those classes).
namespace LinqToTwitter
{
    public class TwitterContext
    {
        public string BaseUrl { get; set; } = "https://api.twitter.com/1.1/";

        public string OAuthToken { get; set; }
    }
}
