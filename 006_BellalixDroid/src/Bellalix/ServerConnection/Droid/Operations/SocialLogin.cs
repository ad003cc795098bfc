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
