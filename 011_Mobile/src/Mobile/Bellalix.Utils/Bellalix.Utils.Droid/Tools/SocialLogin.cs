/*
 * Starts and ends Facebook and Google sign-ins for the activity and Google API client set
 * beforehand. The login result comes back from outside through SetSocialAccount, which forwards it
 * to subscribers of ISocialLogin.OnLoged. Nothing is raised when there are no subscribers.
 */
using System;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Utils.Tools;
using Android.Support.V7.App;
using Android.Gms.Common.Apis;
using Android.Gms.Auth.Api;
using Xamarin.Facebook.Login;
using System.Collections.Generic;

namespace Bellalix.Utils.Droid.Tools
{
    public class SocialLogin : ISocialLogin
    {
        AppCompatActivity activity;
        EventHandler<SocialConnection> onLoged;
        GoogleApiClient mGoogleApiClient;

        public void LoginWithFacebook()
        {
            // Uses the activity given to SetActivity, so that must be called first.
            LoginManager.Instance.LogInWithReadPermissions(activity,new List<string>(new string[] { "public_profile,user_posts,email", "user_likes" }));
        }

        public void SetActivity(AppCompatActivity activity)
        {
            this.activity = activity;
        }

        public void SetGoogleApi(GoogleApiClient googleApiClient)
        {
            this.mGoogleApiClient = googleApiClient;
        }

        public void SetSocialAccount(SocialConnection socialConnection)
        {
            if (onLoged != null)
                onLoged(this, socialConnection);
        }

        public void LoginWithFacebook(object viewController)
        {
            // This overload, which takes a view controller, always throws on Android.
            throw new NotSupportedException();
        }

        public void LogoutFacebook()
        {
            LoginManager.Instance.LogOut();
        }

        public void LogoutGoogle()
        {
            // Without a client from SetGoogleApi, Google logout does nothing.
            if(mGoogleApiClient!=null)
                Auth.GoogleSignInApi.SignOut(mGoogleApiClient);
        }

        event EventHandler<SocialConnection> ISocialLogin.OnLoged
        {
            add
            {
                onLoged += value;
            }
            remove
            {
                onLoged -= value;
            }
        }
    }
}
