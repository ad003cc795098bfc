// Stands in for the Branch Xamarin linking SDK (share links and deep links). A link carries its canonical
// identifier in its path; when the app starts from such a link (the activity's intent data), Init hands the
// session the identifier as Branch would, and so does a resume with a new link intent. Share sheets are not shown.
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

        public void ShareLink(object callback, BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string title)
        {
        }

        public void GetShortURL(IBranchUrlInterface callback, BranchUniversalObject universalObject, BranchLinkProperties linkProperties)
        {
            var code = Convert.ToBase64String(Encoding.UTF8.GetBytes(universalObject.canonicalIdentifier ?? string.Empty));
            callback.ReceivedUrl(LinkPrefix + code.TrimEnd('=').Replace('+', '-').Replace('/', '_'));
        }
    }
}

namespace IO.Branch.Indexing
{
    internal static class AppIndexer
    {
    }
}
