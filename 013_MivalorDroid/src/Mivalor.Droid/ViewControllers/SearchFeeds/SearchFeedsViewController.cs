/*
 * Searches one social network for feeds and lets the user pick one. Load stores which network to
 * search, and OnViewCreated connects the view's end-of-editing event to SearchFeed and its cell
 * tap to TapAddFeed. SearchFeed cancels the previous search, queries the manager for that network,
 * converts the result with socialMediaFactory and reloads the view. A cell tap pops this fragment
 * off the back stack and raises OnTapFeed.
 */
using System;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Views;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.TwitterConnection;
using Bellalix.ServerConnection.YoutubeConnection;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.SearchFeeds;
using Mivalor.Logic.Factories;
using Mivalor.ViewControllers.SearchFeeds;

namespace Mivalor.Droid.ViewControllers.SearchFeeds {
    public class SearchFeedsViewController : AnimationFragmentController, ISearchFeedsViewController {
        SearchFeedsView searchFeedsView;
        /// <summary>
        /// Set only by Load. If Load was never called, the field keeps the enum's default value.
        /// </summary>
        SocialNetworkType socialNetworkType;
        readonly IFacebookManager facebookManager;
        /// <summary>
        /// Cancelled, disposed and replaced at the start of each SearchFeed, so only the latest
        /// search holds a live token.
        /// </summary>
        CancellationTokenSource cancellationTokenSource;

        private ISocialMediaFactory socialMediaFactory;
        private ITwitterManager twitterManager;
        private IInstagramManager instagramManager;
        private IYoutubeManager youtubeManager;

        /// <summary>
        /// Raised on every cell tap after the back-stack pop has been posted to the UI thread.
        /// </summary>
        public EventHandler OnTapFeed;

        public SearchFeedsViewController (
            IFacebookManager facebookManager,
            ITwitterManager twitterManager,
            IInstagramManager instagramManager,
            IYoutubeManager youtubeManager,
            ISocialMediaFactory socialMediaFactory)
        {
            this.facebookManager = facebookManager;
            this.twitterManager = twitterManager;
            this.instagramManager = instagramManager;
            this.socialMediaFactory = socialMediaFactory;
            this.youtubeManager = youtubeManager;
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view;
            view = inflater.Inflate (Resource.Layout.SearchFeedsLayout, container, false);
            searchFeedsView = new SearchFeedsView (view);
            return view;
        }

        /// <summary>
        /// Removing before adding stops the handlers from being subscribed twice if this runs again
        /// for the same view.
        /// </summary>
        public override void OnViewCreated (View view, Bundle savedInstanceState)
        {
            base.OnViewCreated (view, savedInstanceState);
            searchFeedsView.EditingDidEndOnExit -= SearchFeed;
            searchFeedsView.EditingDidEndOnExit += SearchFeed;
            searchFeedsView.OnTapCell -= TapAddFeed;
            searchFeedsView.OnTapCell += TapAddFeed;
        }

        public void Load (SocialNetworkType socialNetworkType)
        {
            this.socialNetworkType = socialNetworkType;
        }

        /// <summary>
        /// Runs as async void from a view event, so any exception from the awaited calls is not
        /// returned to the caller.
        /// </summary>
        private async void SearchFeed (object sender, string textToSearch)
        {
            if (cancellationTokenSource != null) {
                cancellationTokenSource.Cancel ();
                cancellationTokenSource.Dispose ();
                cancellationTokenSource = new CancellationTokenSource ();
            } else {
                cancellationTokenSource = new CancellationTokenSource ();
            }

            if (socialNetworkType == SocialNetworkType.Facebook) {
                var searchResult = await facebookManager.SearchPages (textToSearch, cancellationTokenSource.Token);
                // For Facebook, a null or empty result leaves the previously shown results in
                // place; the other networks reload the view with whatever comes back.
                if (searchResult != null && searchResult.data.Any ()) {
                    var feed = socialMediaFactory.FactoryFacebook (searchResult);
                    searchFeedsView.ReloadResults (feed);
                }
            } else if (socialNetworkType == SocialNetworkType.Twitter) {
                // The Twitter search takes no token, so cancelling the source does not stop it.
                var searchResult = await twitterManager.Search (textToSearch);
                var feed = socialMediaFactory.FactoryTwitter (searchResult.ToList ());
                searchFeedsView.ReloadResults (feed);
            } else if (socialNetworkType == SocialNetworkType.Instagram) {
                InstagramSearchUser searchResult = await instagramManager.Search (textToSearch, cancellationTokenSource.Token);
                var feed = socialMediaFactory.FactoryInstagram (searchResult);
                searchFeedsView.ReloadResults (feed);
            } else if (socialNetworkType == SocialNetworkType.Youtube) {
                var searchResult = await youtubeManager.Search (textToSearch, cancellationTokenSource.Token, YoutubeSearchType.Channel);
                var feed = socialMediaFactory.FactoryYoutube (searchResult);
                // A network type that none of the branches handles leaves the view unchanged.
                searchFeedsView.ReloadResults (feed);
            }
        }

        /// <summary>
        /// The pop is posted with RunOnUiThread, while OnTapFeed is invoked directly on the calling
        /// thread.
        /// </summary>
        private void TapAddFeed (object sender, EventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread (() => {
                ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack ();
            });
            OnTapFeed?.Invoke (this, EventArgs.Empty);
        }
    }
}
