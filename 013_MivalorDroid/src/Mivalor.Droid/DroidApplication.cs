/*
 * The Android application class. It keeps app-wide state in static fields and provides static
 * helpers for fragment navigation and a full-screen spinner. Every helper acts through
 * currentActivity, so that field must hold the running activity first; only the progress helpers
 * skip their work when it is null.
 */
using System;
using System.Linq;
using Android.App;
using Android.Gms.Common.Apis;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Bellalix.Models.Channels;
using Bellalix.Models.ModelClient;
using Mivalor.Droid.CustomControls.Players;
using Mivalor.Droid.ViewControllers.Main;
using Mivalor.Droid.ViewControllers.TimelineView;
using Mivalor.Droid.Views.FullPosts;
using Mivalor.Droid.Views.MusicViewPlayer;
using Mivalor.ViewControllers.Main;
using XLabs.Ioc;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace Mivalor.Droid
{
    [Application]
    public class DroidApplication : Application
    {
        #region App state
        /// <summary>
        /// Nothing in this class assigns it; every navigation and progress helper reads it.
        /// </summary>
        public static AppCompatActivity currentActivity;
        public static Channel CurrentChannel;
        public static string id;
        public static string email;
        public static Feed feed;
        public static ViewPlayer viewPlayer;
        public static MainViewController mainViewController;
        public static TimeLineViewController timeLineFragment;
        public static FullPostsView fullPostView;
        public static VideoPlayerController videoPlayerController;
        public static YoutubeListener youtubeListener;
        public static GoogleApiClient mGoogleApiClient;
        public static int googlePlayServicesStatus;
        public static int widthFirstItemMultiNetwork;
        public static bool tunemojiActive;
        public static bool showProgressBar;
        public static bool canLogout;
        public static bool loadServerDiscoverySocialFlag;
        public static bool loadServerDiscoveryMusicFlag;
        public static bool loadServerDiscoveryRadioFlag;
        public static bool loadServerDiscoveryPodcastFlag;
        public static bool loadServerDiscoveryTunemojisFlag;
        public static EventHandler ReloadChannelData;
        #endregion

        /// <summary>
        /// The JNI handle and ownership constructor is the form Xamarin.Android uses to create the
        /// managed peer of the Java application object.
        /// </summary>
        public DroidApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        #region Navigation
        public static void LoadMainViewController()
        {
            // The resolved object is cast to a support Fragment, so whatever is registered for
            // IMainViewController must be one, or the cast throws InvalidCastException.
            var mainView = Resolver.Resolve<IMainViewController>();
            // CommitAllowingStateLoss lets the commit run even after the activity saved its state,
            // accepting that the change may be lost on restore.
            currentActivity.SupportFragmentManager.BeginTransaction()
                           .Replace(Resource.Id.MainPageDroid, (Fragment)mainView)
                           .CommitAllowingStateLoss();
        }

        public static void OpenFragmentTimeLine(Fragment fragment)
        {
            // The animations are enter, exit, pop-enter and pop-exit, in that order. The fragment
            // is added over fullpostFrame's content instead of replacing it, and the back stack
            // entry lets Back remove it.
            currentActivity.SupportFragmentManager.BeginTransaction()
                           .SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slid_in_left, Resource.Animation.slide_out_right)
                           .Add(Resource.Id.fullpostFrame, fragment)
                           .AddToBackStack(null)
                           .CommitAllowingStateLoss();
        }

        public static void OpenFragmentFullPost(Fragment fragment)
        {
            // Same as OpenFragmentTimeLine apart from the animation set.
            currentActivity.SupportFragmentManager.BeginTransaction()
                           .SetCustomAnimations(Resource.Animation.slide_in_up, Resource.Animation.slide_in_down, Resource.Animation.slide_out_down, Resource.Animation.slide_out_up)
                           .Add(Resource.Id.fullpostFrame, fragment)
                           .AddToBackStack(null)
                           .CommitAllowingStateLoss();
        }

        public static void PopAllFragment()
        {
            // A null name with PopBackStackInclusive pops every entry; the count check skips the
            // call on an empty stack.
            if (currentActivity.SupportFragmentManager.BackStackEntryCount > 0)
            {
                currentActivity.SupportFragmentManager.PopBackStack(null, FragmentManager.PopBackStackInclusive);
            }
        }

        public static void DeleteAllFragments()
        {
            // Posted to the UI thread so callers on other threads can use it.
            currentActivity.RunOnUiThread(() =>
            {
                PopAllFragment();
                // The pop is only queued, so the remaining fragments are removed in one
                // transaction; the list is copied with ToList first, and null slots are skipped.
                var transaction = currentActivity.SupportFragmentManager.BeginTransaction();
                foreach (var fragment in currentActivity.SupportFragmentManager.Fragments.Where(f => f != null).ToList())
                {
                    transaction.Remove(fragment);
                }
                transaction.CommitAllowingStateLoss();
            });
        }

        public static void ChangeOrientationFullPosts(bool landscape)
        {
            // Does nothing until a full post view has been stored in fullPostView.
            fullPostView?.SetFullScreenLayout(landscape);
        }
        #endregion

        #region Progress
        public static void ShowProgressBarFullScreen()
        {
            SetProgressBarFullScreenVisibility(ViewStates.Visible);
        }

        public static void HideProgressBarFullScreen()
        {
            SetProgressBarFullScreenVisibility(ViewStates.Gone);
        }

        private static void SetProgressBarFullScreenVisibility(ViewStates state)
        {
            // With no activity nothing happens; a layout without followSpinnerMain is left alone.
            currentActivity?.RunOnUiThread(() =>
            {
                var progressBar = currentActivity.FindViewById(Resource.Id.followSpinnerMain);
                if (progressBar != null)
                {
                    progressBar.Visibility = state;
                }
            });
        }
        #endregion
    }
}
