// Stands in for Google Play services (Xamarin.GooglePlayServices: base, Auth, AppInvite, Analytics). Play services
// are available; the sign-in intent comes back to the activity as a success for StandIns.SignIn.User, whose id token
// is "stand-in-google-<user>" (accepted by the backend stand-in). Analytics hits go nowhere.
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common.Apis;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceVersionUpdateRequired = 2;
    }

    public static class GooglePlayServicesUtil
    {
        public static int IsGooglePlayServicesAvailable(Context context)
        {
            // Always Success here; the real check returns a code such as ServiceMissing or
            // ServiceVersionUpdateRequired when Play services are absent or out of date.
            return ConnectionResult.Success;
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class Scope : Java.Lang.Object
    {
        public Scope(string scopeUri)
        {
        }
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        public void Connect()
        {
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public Builder AddApi(Api api)
            {
                return this;
            }

            public Builder AddApi(Api api, Java.Lang.Object options)
            {
                return this;
            }

            public Builder AddScope(Scope scope)
            {
                return this;
            }

            public GoogleApiClient Build()
            {
                return new GoogleApiClient();
            }
        }
    }
}

namespace Android.Gms.Auth.Api
{
    public static class Auth
    {
        public static readonly Common.Apis.Api GOOGLE_SIGN_IN_API = new Common.Apis.Api();

        public static readonly IGoogleSignInApi GoogleSignInApi = new StandInSignInApi();

        class StandInSignInApi : IGoogleSignInApi
        {
            const string SignInAction = "com.google.android.gms.auth.GOOGLE_SIGN_IN";

            public Intent GetSignInIntent(GoogleApiClient client)
            {
                return new Intent(SignInAction);
            }

            public GoogleSignInResult GetSignInResultFromIntent(Intent data)
            {
                var token = StandIns.SignIn.Token("google");
                // Success depends only on the intent's action here; the real API reads the status
                // and account from the result intent's extras.
                var success = data != null && data.Action == SignInAction;
                // The one token fills both IdToken and ServerAuthCode here, while in Play services
                // the server auth code is a separate one-time code for the server to exchange.
                return new GoogleSignInResult(success, success ? new GoogleSignInAccount(token, token) : null);
            }

            public void SignOut(GoogleApiClient client)
            {
            }
        }
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public interface IGoogleSignInApi
    {
        Intent GetSignInIntent(GoogleApiClient client);

        GoogleSignInResult GetSignInResultFromIntent(Intent data);

        void SignOut(GoogleApiClient client);
    }

    public class GoogleSignInOptions : Java.Lang.Object
    {
        public static readonly GoogleSignInOptions DefaultSignIn = new GoogleSignInOptions();

        public class Builder : Java.Lang.Object
        {
            public Builder(GoogleSignInOptions options)
            {
            }

            public Builder RequestScopes(Scope scope, params Scope[] scopes)
            {
                return this;
            }

            public Builder RequestServerAuthCode(string serverClientId, bool forceCodeForRefreshToken)
            {
                return this;
            }

            public Builder RequestIdToken(string serverClientId)
            {
                return this;
            }

            public GoogleSignInOptions Build()
            {
                return new GoogleSignInOptions();
            }
        }
    }

    public class GoogleSignInResult : Java.Lang.Object
    {
        public GoogleSignInResult(bool isSuccess, GoogleSignInAccount account)
        {
            IsSuccess = isSuccess;
            SignInAccount = account;
        }

        public bool IsSuccess { get; }

        public GoogleSignInAccount SignInAccount { get; }
    }

    public class GoogleSignInAccount : Java.Lang.Object
    {
        public GoogleSignInAccount(string idToken, string serverAuthCode)
        {
            IdToken = idToken;
            ServerAuthCode = serverAuthCode;
        }

        public string IdToken { get; }

        public string ServerAuthCode { get; }
    }
}

namespace Android.Gms.AppInvite
{
    public static class AppInviteClass
    {
        public static readonly Common.Apis.Api API = new Common.Apis.Api();
    }

    public static class AppInviteInvitation
    {
        public static string[] GetInvitationIds(int resultCode, Intent data)
        {
            // Always empty here; the real call returns the ids of the invitations the user sent.
            return new string[0];
        }
    }
}

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        public static GoogleAnalytics GetInstance(Context context)
        {
            return new GoogleAnalytics();
        }

        public Tracker NewTracker(string trackingId)
        {
            return new Tracker();
        }
    }

    public class Tracker : Java.Lang.Object
    {
        public void Send(IDictionary<string, string> hit)
        {
        }
    }

    public static class HitBuilders
    {
        public class EventBuilder : Java.Lang.Object
        {
            readonly Dictionary<string, string> hit = new Dictionary<string, string>();

            public EventBuilder SetCategory(string category)
            {
                hit["&ec"] = category;
                return this;
            }

            public EventBuilder SetAction(string action)
            {
                hit["&ea"] = action;
                return this;
            }

            public IDictionary<string, string> Build()
            {
                return hit;
            }
        }
    }
}
