// Stands in for the Xamarin.Facebook Android SDK 4.x (log-in, callback manager, app events). Logging in signs
// StandIns.SignIn.User in at once: the access token becomes "stand-in-facebook-<user>", which the backend stand-in
// accepts, and the registered callback hears of the success through the UI queue.
using System.Collections.Generic;
using Android.Content;

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        public static string ApplicationId { get; set; }

        public static void SdkInitialize(Context context)
        {
        }
    }

    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create()
        {
            return new CallbackManager();
        }

        class CallbackManager : ICallbackManager
        {
            public bool OnActivityResult(int requestCode, int resultCode, Intent data)
            {
                // Always false here; Facebook's callback manager returns true when the result
                // carries one of its own request codes, and routes that result to the registered
                // callback.
                return false;
            }
        }
    }

    public interface IFacebookCallback : global::Android.Runtime.IJavaObject
    {
        void OnCancel();

        void OnError(FacebookException error);

        void OnSuccess(Java.Lang.Object result);
    }

    public class FacebookException : Java.Lang.RuntimeException
    {
    }

    public class FacebookAuthorizationException : FacebookException
    {
    }

    public class AccessToken : Java.Lang.Object
    {
        public AccessToken(string token)
        {
            Token = token;
        }

        public static AccessToken CurrentAccessToken { get; set; }

        public string Token { get; }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
    }

    public class LoginManager : Java.Lang.Object
    {
        IFacebookCallback callback;

        public static LoginManager Instance { get; } = new LoginManager();

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback facebookCallback)
        {
            callback = facebookCallback;
        }

        public void LogInWithReadPermissions(global::Android.App.Activity activity, ICollection<string> permissions)
        {
            // The permissions are ignored and no log-in screen opens.
            AccessToken.CurrentAccessToken = new AccessToken(StandIns.SignIn.Token("facebook"));
            global::Android.Host.UiThread.Post(() => callback?.OnSuccess(new LoginResult()));
        }

        public void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public static class AppEventsLogger
    {
        public static void ActivateApp(global::Android.App.Activity activity)
        {
        }
    }
}
