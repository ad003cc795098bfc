// Stand-in for LinqToTwitter 4.x: the User entity, with the members the user search reads.
namespace LinqToTwitter
{
    public class User
    {
        public string ScreenNameResponse { get; set; }

        public string ProfileImageUrl { get; set; }

        public string UserIDResponse { get; set; }
    }
}
