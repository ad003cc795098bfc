/*
 * Facebook connection settings: an app id kept in a writable static field, and a constant login
 * redirect address.
 */
namespace Bellalix.ServerConnection.FacebookConnection
{
    public static class FacebookData
    {
        public static string AppId = "selvavik";

        public const string RedirectUrl = "https://www.facebook.com/connect/login_success.html";
    }
}
