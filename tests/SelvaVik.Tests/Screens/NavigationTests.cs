/*
 * Drives an AppCompat host activity by hand through create, start and resume, then uses the
 * DroidApplication helpers to stack two screens over a base screen. It checks that PopAllFragment
 * clears the back stack but keeps the base screen, while DeleteAllFragments removes all three.
 * UiThread.Enter comes before any activity work, and UiThread.Drain follows each batch of fragment
 * calls so the queued transactions have run before counting.
 */
using Android.Host;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Mivalor.Droid;
using Xunit;
using Fragment = Android.Support.V4.App.Fragment;

namespace SelvaVik.Tests.Screens
{
    [Collection("Resolver")]
    public class NavigationTests
    {
        /// <summary>
        /// Rows: popping leaves one fragment (the base screen), deleting all leaves none.
        /// </summary>
        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 0)]
        public void PopAllFragmentClosesThePushedScreensAndDeleteAllFragmentsTheBaseScreenToo(bool deleteAll, int screensLeft)
        {
            UiThread.Enter();
            var activity = new HostActivity();
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            // The static helpers take no activity argument, so the host is set as currentActivity
            // before they are called.
            DroidApplication.currentActivity = activity;
            var fragmentManager = activity.SupportFragmentManager;
            // The base screen is added without a back stack entry; the count of 2 after two pushes
            // shows that only the helper calls add entries.
            fragmentManager.BeginTransaction().Add(Mivalor.Droid.Resource.Id.MainPageDroid, new Screen()).CommitAllowingStateLoss();
            DroidApplication.OpenFragmentTimeLine(new Screen());
            DroidApplication.OpenFragmentFullPost(new Screen());
            UiThread.Drain();
            Assert.Equal(2, fragmentManager.BackStackEntryCount);
            // Three fragments: the base screen plus the two pushed ones.
            Assert.Equal(3, fragmentManager.Fragments.Count);

            if (deleteAll)
            {
                DroidApplication.DeleteAllFragments();
            }
            else
            {
                DroidApplication.PopAllFragment();
            }
            UiThread.Drain();

            // Both helpers must leave no back stack entries.
            Assert.Equal(0, fragmentManager.BackStackEntryCount);
            Assert.Equal(screensLeft, fragmentManager.Fragments.Count);
        }

        /// <summary>
        /// Its layout supplies the two container ids the app's navigation targets, MainPageDroid
        /// and fullpostFrame.
        /// </summary>
        class HostActivity : AppCompatActivity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                var root = new LinearLayout(this);
                root.AddView(new FrameLayout(this) { Id = Mivalor.Droid.Resource.Id.MainPageDroid });
                root.AddView(new FrameLayout(this) { Id = Mivalor.Droid.Resource.Id.fullpostFrame });
                ContentFrame.AddView(root);
            }
        }

        class Screen : Fragment
        {
            /// <summary>
            /// Returns a bare View so a fragment can be attached without inflating any layout.
            /// </summary>
            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                return new View(Activity);
            }
        }
    }
}
