// The one user whom the sign-in stand-ins (Facebook, Google, the Xamarin.Social services) sign in, and the token
// each hands back: "stand-in-<provider>-<user>", which the backend stand-in resolves to that user.
// Tests and the device stand-in set User before tapping a sign-in button.
namespace StandIns
{
    public static class SignIn
    {
        public static string User { get; set; } = "user";

        public static string Token(string provider)
        {
            return "stand-in-" + provider + "-" + User;
        }
    }
}
