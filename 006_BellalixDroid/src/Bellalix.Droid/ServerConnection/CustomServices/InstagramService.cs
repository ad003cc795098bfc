/*
 * Describes an Instagram OAuth 2 sign-in for the Xamarin.Social login flow: callers set the four
 * string properties, and GetAuthenticator turns them into an OAuth2Authenticator when the service
 * builds its login screen.
 */
using System;
using Xamarin.Auth;
using Xamarin.Social;

namespace FenlaFen.Droid.ServerConnection.CustomServices
{
    class InstagramService : Service
    {
        public string CliendId { get; set; }
        public string Scope { get; set; }
        public string AuthorizedUrl { get; set; }
        public string RedirectUrl { get; set; }

        public InstagramService() : base(nameof(InstagramService), "Instagram")
        { }

        protected override Authenticator GetAuthenticator()
        {
            // Both URL properties must hold absolute URIs before this runs, since the Uri
            // constructor throws on null or malformed text.
            return new OAuth2Authenticator(
                clientId: CliendId,
                scope: Scope,
                authorizeUrl: new Uri(AuthorizedUrl),
                redirectUrl: new Uri(RedirectUrl));
        }
    }
}
