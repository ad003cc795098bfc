// Stand-in for Xamarin.Social 1.x: Service, FacebookService and TwitterService (the settings of a social sign-in).
using System;
using Xamarin.Auth;

namespace Xamarin.Social
{
    public abstract class Service
    {
        /// <summary>
        /// Both arguments are dropped here, whereas Xamarin.Social's Service keeps them as its
        /// ServiceId and Title.
        /// </summary>
        protected Service(string serviceId, string title)
        {
        }

        protected virtual Authenticator GetAuthenticator()
        {
            return null;
        }
    }
}

namespace Xamarin.Social.Services
{
    public class FacebookService : Service
    {
        public FacebookService() : base("Facebook", "Facebook")
        {
        }

        public Uri AuthorizeUrl { get; set; }

        public string ClientId { get; set; }

        public string Scope { get; set; }

        public Uri RedirectUrl { get; set; }
    }

    public class TwitterService : Service
    {
        public TwitterService() : base("Twitter", "Twitter")
        {
        }

        public string ConsumerKey { get; set; }

        public string ConsumerSecret { get; set; }

        public Uri CallbackUrl { get; set; }
    }
}
