/*
 * Extension helpers that the onboarding tests compose. SignIn and SignUp chain OpenEmailForm and
 * FillEmailForm and differ only in which start-screen button is tapped. Register, PasswordToken,
 * SocialToken, Account and MyChannels talk straight to the server through app.Call. The token
 * helpers return the AccessToken string, which Account and MyChannels then take as their token
 * argument.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Android.Widget;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using XLabs.Ioc;

namespace SelvaVik.Tests.Jobs.Onboarding
{
    // The first screens as a person goes through them, and what the backend holds for an account (read through its API).
    internal static class Steps
    {
        public static void OpenEmailForm(this AppOnPhone app, string button)
        {
            // Waiting for registerButton makes sure the start screen is up before the first tap,
            // since both flows begin there.
            app.WaitFor("registerButton");
            app.Device.Tap(button);
            app.Device.Tap("emailIcon");
        }

        public static void FillEmailForm(this AppOnPhone app, string email, string password)
        {
            app.Device.Type("editTextEmail", email);
            app.Device.Type("editTextPassword", password);
            app.Device.Tap("OnBoardButton");
        }

        public static void SignIn(this AppOnPhone app, string email, string password)
        {
            app.OpenEmailForm("loginButton");
            app.FillEmailForm(email, password);
        }

        public static void SignUp(this AppOnPhone app, string email, string password)
        {
            app.OpenEmailForm("registerButton");
            app.FillEmailForm(email, password);
        }

        public static string[] DiscoveryTexts(this AppOnPhone app)
        {
            app.WaitFor("curatedChannelsRecyclerView");
            // Reads the text of every TextView under the curated channel list, as the list holds
            // it when it is found.
            return app.Device.Find("curatedChannelsRecyclerView").Descendants().OfType<TextView>().Select(t => t.Text).ToArray();
        }

        public static string Message(string key)
        {
            // Uses whatever ILocalize the global Resolver currently holds, so the strings follow
            // the container that the running app or test set up.
            return Resolver.Resolve<ILocalize>().GetString(key);
        }

        /// <summary>An account made and confirmed on the server alone, as one made earlier on another phone.</summary>
        public static void Register(this AppOnPhone app, string email, string password)
        {
            app.Call(HttpMethod.Post, "api/account/create?CreateProfileChannel=true", null, new { Username = email, Email = email, FullName = email, Password = password, CountryCode = "TN" });
            // CodeFor gives the confirmation link, whose last path segment carries the code in
            // URL-safe Base64.
            var link = app.Backend.CodeFor(email);
            // Maps the URL-safe alphabet back to standard Base64 ('-' to '+', '_' to '/').
            var code = link.Substring(link.LastIndexOf('/') + 1).Replace('-', '+').Replace('_', '/');
            // Pads to a multiple of four: a 22-character code gets (4 - 2) % 4 = 2 '=' signs, and
            // a 24-character one gets (4 - 0) % 4 = 0.
            var identifier = Encoding.UTF8.GetString(Convert.FromBase64String(code.PadRight(code.Length + (4 - code.Length % 4) % 4, '=')));
            // The decoded bytes are a JSON string literal, so deserializing strips its quotes and
            // escapes before the value is URL-escaped into info.code.
            app.Call(HttpMethod.Get, "api/Account/ConfirmEmail?info.code=" + Uri.EscapeDataString(JsonConvert.DeserializeObject<string>(identifier)), null, null);
        }

        public static string PasswordToken(this AppOnPhone app, string email, string password)
        {
            return AccessToken(app.Call(HttpMethod.Post, "oauth/token", null, new { username = email, password = password }));
        }

        public static string SocialToken(this AppOnPhone app, string provider)
        {
            // The provider name is lowercased to pick its token, so "Facebook" becomes "facebook".
            return AccessToken(app.Call(HttpMethod.Post, "oauth/ExternalLogin", null, new { Provider = provider, Token = StandIns.SignIn.Token(provider.ToLower()) }));
        }

        public static JToken Account(this AppOnPhone app, string token)
        {
            return app.Call(HttpMethod.Get, "api/account/user", token, null);
        }

        public static JToken[] MyChannels(this AppOnPhone app, string token)
        {
            return app.Call(HttpMethod.Get, "api/channel/User", token, null).ToArray();
        }

        static string AccessToken(JToken data)
        {
            // When the response is a JSON value that is not an object, for example an array, the
            // helper returns null instead of reading AccessToken.
            return data.Type == JTokenType.Object ? (string)data["AccessToken"] : null;
        }
    }
}
