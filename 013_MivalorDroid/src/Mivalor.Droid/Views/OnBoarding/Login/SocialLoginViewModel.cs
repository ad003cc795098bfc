/*
 * Forwards only the first non-null social connection to OnLoadFinish subscribers.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.ServerConnection.Server;
using Mivalor.Logic;
using System;
using XLabs.Ioc;

namespace Mivalor.Droid.Views.OnBoarding.Login
{
    public class SocialLoginViewModel
    {
        /// <summary>
        /// Static, so shared by all instances; any constructor call re-opens it.
        /// </summary>
        private static bool shouldLogin;
        public EventHandler<SocialConnection> OnLoadFinish;
        public SocialLoginViewModel()
        {
            shouldLogin = true;
        }

        public void InvokeOnLogin(object sender, SocialConnection socialConnection)
        {
            if (shouldLogin)
            {
                if (socialConnection != null)
                {
                    // Cleared before the event so a re-entrant call from a handler is ignored;
                    // null input leaves it open.
                    shouldLogin = false;
                    OnLoadFinish?.Invoke(this, socialConnection);
                }
            }
        }
       
    }
}
