/*
 * Shows one live soccer match for a post. A header shows the team acronyms, the elapsed time, the
 * date, the score and the post's image, and a list below is rebuilt from each match update.
 * OnCreateView inflates the layout and caches the views. OnViewCreated styles the toolbar,
 * subscribes to the live feed's match and match-time events, and starts the feed with the post's
 * link, 30000, and the post's start time and time. Each event handler pushes its UI work through
 * the current activity's RunOnUiThread, and OnDestroy stops the feed.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Mivalor.Droid.Adapters.LiveEvent;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.LiveFeed;
using XLabs.Ioc;
using Android.Support.V7.Widget;
using Bellalix.Models.Views;
using Bellalix.Models.Views.FeedEvent;
using Bellalix.Utils.Tools;

namespace Mivalor.Droid.Views.LiveEvent
{
    public class LiveSoccerEventFragment : AnimationFragmentController
    {
        private View view;
        private RecyclerView recyclerView;

        private LinearLayoutManager layoutManager;

        private Android.Support.V7.Widget.Toolbar toolbar;
        private TextView title;
        private ILiveFeedManager liveFeedManager;
        private LiveSoccerEventAdapter adapter;
        /// <summary>
        /// Drives the feed parameters and the header image. The time-update handler casts it to
        /// ImagePost, so the post must be an ImagePost for the header to load.
        /// </summary>
        private PostBase postBase;

        private ImageView imageHeader;
        private TextView timeMatch;
        private TextView dateMatch;
        private TextView localTeam;
        private TextView visitorTeam;
        private TextView resultMatch;
        readonly IDataManager dataManager;
        /// <summary>
        /// Services come from the XLabs resolver at construction, before any view exists. The post
        /// is only stored here and is not read until OnViewCreated.
        /// </summary>
        public LiveSoccerEventFragment(PostBase postBase) 
        {
            this.liveFeedManager = Resolver.Resolve<ILiveFeedManager>();
            this.postBase = postBase;
            dataManager = Resolver.Resolve<IDataManager>();
        }

        public override View OnCreateView(LayoutInflater inflater,
           ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            view = inflater.Inflate(Resource.Layout.LiveSoccerEventLayout, container, false);

            this.recyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.recyclerView);
            this.title = (TextView)this.view.FindViewById(Resource.Id.toolbar_title);
            this.toolbar = (Android.Support.V7.Widget.Toolbar)this.view.FindViewById(Resource.Id.toolbar);

            layoutManager = new LinearLayoutManager(this.Activity);
            recyclerView.SetLayoutManager(layoutManager);
            // Keeps up to 20 off-screen row views cached before they go back to the shared recycle
            // pool.
            recyclerView.SetItemViewCacheSize(20);
            recyclerView.DrawingCacheEnabled = true;
            recyclerView.DrawingCacheQuality = Android.Views.DrawingCacheQuality.High;

            imageHeader = (ImageView)this.view.FindViewById(Resource.Id.headerImage);
            timeMatch = (TextView)this.view.FindViewById(Resource.Id.timeMatch);
            dateMatch = (TextView)this.view.FindViewById(Resource.Id.dateMatch);
            localTeam = (TextView)this.view.FindViewById(Resource.Id.localTeam);
            visitorTeam = (TextView)this.view.FindViewById(Resource.Id.visitorTeam);
            resultMatch = (TextView)this.view.FindViewById(Resource.Id.resultMatch);

            return this.view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Title and toolbar colour come from DroidApplication.CurrentChannel, so a channel
            // must already be set when this view is created.
            this.title.Text = DroidApplication.CurrentChannel.Name;
			this.title.SetTextColor(Android.Graphics.Color.White);
            this.toolbar.SetBackgroundColor(Resolver.Resolve<IColorsServices<Android.Graphics.Color>>().GetColor(DroidApplication.CurrentChannel.Color));

            // A tap anywhere on the toolbar pops the top entry of the current activity's back
            // stack.
            this.toolbar.Click += delegate
            {
                ((Android.Support.V4.App.FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
            };

            // Handlers are attached before Initialize, so any event raised while the feed starts
            // up still reaches them.
            this.liveFeedManager.OnMatchReceived += OnMatchReveivedEvent;
            this.liveFeedManager.OnMatchTimeReceived += OnTimeMatchReveivedEvent;
            // StartTime.Value and Time.Value throw if either nullable is empty, so the post must
            // carry both times.
            this.liveFeedManager.Initialize(postBase.Link, 30000, postBase.StartTime.Value, postBase.Time.Value);

            SetTypoHeader();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Ends the feed polling that OnViewCreated started, tying the feed's lifetime to this
            // fragment's.
            this.liveFeedManager.Stop();
        }

        private void OnMatchReveivedEvent(object sender, Match match)
        {
            ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                // Each match update builds a new adapter and swaps it in, instead of changing the
                // existing one, so the whole list is rebound from the latest match.
                this.adapter = new LiveSoccerEventAdapter(match, postBase);

                recyclerView.SetAdapter(this.adapter);
            });
        }

        private void OnTimeMatchReveivedEvent(object sender, Match match)
        {
            ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                localTeam.Text = match.HomeTeam.Acronym.ToUpper();
                visitorTeam.Text = match.AwayTeam.Acronym.ToUpper();
                timeMatch.Text = match.ElapsedTime;
                dateMatch.Text = match.Time.ToShortDateString();
                // Score text is built from the two goal counts; for example, HomeGoals 2 and
                // AwayGoals 1 give "2 - 1".
                resultMatch.Text = string.Format("{0} - {1}", match.HomeGoals, match.AwayGoals);

                // Reloads the header image from the post's first image on every time update.
                Com.Bumptech.Glide.Glide.With((Android.Support.V4.App.FragmentActivity)DroidApplication.currentActivity).Load(((ImagePost)postBase).Images.FirstOrDefault().Url).Into(imageHeader);
            });
        }

        /// <summary>
        /// Applies the app fonts to the header: a big face for the elapsed time and a medium face
        /// for the date, the team names and the score.
        /// </summary>
        private void SetTypoHeader()
        {
            var fontStyle = Android.Graphics.TypefaceStyle.Normal;
            timeMatch.SetTypeface(Fonts.Get(FontType.BIG), fontStyle);
            dateMatch.SetTypeface(Fonts.Get(FontType.MEDIUM), fontStyle);
            localTeam.SetTypeface(Fonts.Get(FontType.MEDIUM), fontStyle);
            visitorTeam.SetTypeface(Fonts.Get(FontType.MEDIUM), fontStyle);
            resultMatch.SetTypeface(Fonts.Get(FontType.MEDIUM), fontStyle);
        }
    }
}
