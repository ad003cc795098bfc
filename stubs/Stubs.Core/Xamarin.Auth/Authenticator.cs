// Stand-in for Xamarin.Auth 1.x: Authenticator and OAuth2Authenticator (no sign-in page is shown).
using System;

namespace Xamarin.Auth
{
    public abstract class Authenticator
    {
    }

    public class OAuth2Authenticator : Authenticator
    {
        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
        {
        }
    }
}
