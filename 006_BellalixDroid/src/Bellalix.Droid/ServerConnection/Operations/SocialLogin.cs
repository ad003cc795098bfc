/*
 * Android bridge for social sign-in. Login casts its arguments to a Xamarin.Social service and an
 * Android context, then starts that service's authentication activity. The completion callback
 * raises OnLogin with the account, or with null when none came back.
 */
using Bellalix.ServerConnection.Operations;
using System;
using Xamarin.Auth;
using Xamarin.Social;

namespace Bellalix.ServerConnection.Droid.Operations
{
    class SocialLogin : ISocialLogin
    {
        private EventHandler<object> onLogin;
        private Service socialService;

        public void Login(object currentView, object service)
        {
            socialService = (Service)service;
            // currentView must be an Android Context such as an Activity, or this cast throws.
            var context = (global::Android.Content.Context)currentView;
            context.StartActivity(socialService.GetAuthenticateUI(context, LogginCompleted));
        }

        private void LogginCompleted(Account account)
        {
            if (account != null) onLogin(this, account);
            else onLogin(this, null);
        }

        event EventHandler<object> ISocialLogin.OnLogin
        {
            add => onLogin += value;
            remove => onLogin -= value;
        }
    }
}
