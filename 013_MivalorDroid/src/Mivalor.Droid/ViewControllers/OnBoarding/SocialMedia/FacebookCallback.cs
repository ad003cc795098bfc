/*
 * Adapts the Facebook SDK callback interface to three optional delegates. Cancelling ends the
 * Facebook session, and an authorization error does the same when a token exists. Success casts
 * the Java result to TResult before passing it on.
 */
using Android.Runtime;
using Java.Lang;
using System;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace Mivalor.Droid.ViewControllers.OnBoarding.SocialMedia
{
    public class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback
       where TResult : Java.Lang.Object
    {
        public Action HandleCancel { get; set; }
        public Action<FacebookException> HandleError { get; set; }
        public Action<TResult> HandleSuccess { get; set; }

        public void OnCancel()
        {
            LoginManager.Instance.LogOut();
            var c = HandleCancel;
            if (c != null)
            {
                c();
            }
        }

        public void OnError(FacebookException error)
        {
            var c = HandleError;
            // The exact type has to match, so subclasses of this exception skip the logout.
            if (error.GetType() == typeof(FacebookAuthorizationException))
            {
                if (AccessToken.CurrentAccessToken != null)
                {
                    LoginManager.Instance.LogOut();
                }
            }

            if (c != null)
            {
                c(error);
            }
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            var c = HandleSuccess;
            if (c != null)
            {
                c(result.JavaCast<TResult>());
            }
        }
    }
}
