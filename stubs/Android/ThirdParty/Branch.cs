// Stands in for the Branch Xamarin linking SDK (share links and deep links). A link carries its canonical
// identifier in its path; when the app starts from such a link (the activity's intent data), Init hands the
// session the identifier as Branch would, and so does a resume with a new link intent. A share sheet is Android's chooser.
using System;
using System.Collections.Generic;
using System.Text;

namespace BranchXamarinSDK
{
    public interface IBranchSessionInterface
    {
        void InitSessionComplete(Dictionary<string, object> data);

        void SessionRequestError(BranchError error);
    }

    public interface IBranchUrlInterface
    {
        void ReceivedUrl(string uri);

        void UrlRequestError(BranchError error);
    }

    public class BranchError
    {
        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class BranchUniversalObject
    {
        public string canonicalIdentifier;
        public string imageUrl;
        public string title;
    }

    public class BranchLinkProperties
    {
        public string feature;
    }

    public static class BranchAndroid
    {
        static IBranchSessionInterface session;
        static global::Android.Content.Intent handled;

        public static void Init(global::Android.App.Activity activity, string branchKey, IBranchSessionInterface callback)
        {
            if (session == null)
            {
                ((global::Android.App.Application)global::Android.App.Application.Context).RegisterActivityLifecycleCallbacks(new LinkOnResume());
            }
            session = callback;
            Deliver(activity);
        }

        static void Deliver(global::Android.App.Activity activity)
        {
            handled = activity.Intent;
            var data = new Dictionary<string, object> { { "+clicked_branch_link", false }, { "+is_first_session", false } };
            var link = activity.Intent?.DataString;
            if (link != null && link.StartsWith(Branch.LinkPrefix))
            {
                var code = link.Substring(Branch.LinkPrefix.Length).Replace('-', '+').Replace('_', '/');
                data["+clicked_branch_link"] = true;
                data["$canonical_identifier"] = Encoding.UTF8.GetString(Convert.FromBase64String(code.PadRight(code.Length + (4 - code.Length % 4) % 4, '=')));
            }
            session.InitSessionComplete(data);
        }

        // A link tapped while the app runs reaches the activity as a new intent; Branch reads it when the activity resumes.
        class LinkOnResume : Java.Lang.Object, global::Android.App.Application.IActivityLifecycleCallbacks
        {
            public void OnActivityResumed(global::Android.App.Activity activity)
            {
                if (activity.Intent != handled && activity.Intent?.DataString?.StartsWith(Branch.LinkPrefix) == true)
                {
                    Deliver(activity);
                }
            }
        }
    }

    public class Branch
    {
        internal const string LinkPrefix = "https://selvavik.app.link/";

        public static Branch GetInstance()
        {
            return new Branch();
        }

        // The share sheet: Android's chooser for a text with the short link.
        public void ShareLink(object callback, BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string title)
        {
            var send = new global::Android.Content.Intent(global::Android.Content.Intent.ActionSend).SetType("text/plain").PutExtra(global::Android.Content.Intent.ExtraText, universalObject.title + " " + Url(universalObject));
            global::Android.Host.Shell.CurrentActivity?.StartActivity(global::Android.Content.Intent.CreateChooser(send, title));
        }

        public void GetShortURL(IBranchUrlInterface callback, BranchUniversalObject universalObject, BranchLinkProperties linkProperties)
        {
            callback.ReceivedUrl(Url(universalObject));
        }

        static string Url(BranchUniversalObject universalObject)
        {
            var code = Convert.ToBase64String(Encoding.UTF8.GetBytes(universalObject.canonicalIdentifier ?? string.Empty));
            return LinkPrefix + code.TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}

namespace IO.Branch.Indexing
{
    internal static class AppIndexer
    {
    }
}
