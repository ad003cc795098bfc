/*
 * Recycler adapter for the inner items of one multi-network post, with tap handling for those
 * items. Rows are inflated into MultinetworkItemViewHolder instances. A recycled holder has its
 * Glide request cleared and its bitmap dropped, so a reused row starts without the old image.
 * OnItemClick branches on the exact runtime type of the post. Playlist posts pass access and
 * phone-confirmation checks before the mini player starts. Podcast posts start the mini player
 * directly. Any other post opens its tapped item in a full-screen view. The tapped index is saved
 * to shared preferences under the playlist id.
 */
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Com.Bumptech.Glide;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Music;
using Bellalix.Models.Views;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Views.Adapters.General;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.Premium;
using static Mivalor.Logic.Settings;
using Mivalor.ViewControllers.PhoneNumber;
using Mivalor.ViewControllers.Timeline;
using System.Runtime;
using System.Timers;
using XLabs.Ioc;

namespace Mivalor.Droid.Adapters.TimelineView
{
    public partial class MultinetworkAdapter : RecyclerView.Adapter
    {
        RecyclerView recyclerView;
        private IColorsServices<Android.Graphics.Color> colorService;
        /// <summary>
        /// Source of every row: ItemCount and each click read its Posts list, and its runtime type
        /// picks the click branch.
        /// </summary>
        public MultiNetworkPostBase multinetworkPost;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeServices;
        private readonly IPremiumLogicManager premiumLogicManager;

        public MultinetworkAdapter(MultiNetworkPostBase multinetworkPost, RecyclerView recyclerView)
        {
            this.recyclerView = recyclerView;
            this.multinetworkPost = multinetworkPost;
            // All services come from the XLabs resolver here, so they must be registered before
            // the adapter is created.
            this.userDialogs = Resolver.Resolve<IUserDialogs>();
            this.colorService = Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
            this.localizeServices = Resolver.Resolve<ILocalize>();
            this.premiumLogicManager = Resolver.Resolve<IPremiumLogicManager>();
        }

        // Create new views (invoked by the layout manager)
        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            // Inflate the custom layout
            var itemLayoutView = Android.Views.LayoutInflater.From(parent.Context).
                   Inflate(Resource.Layout.TimeLineItemMultinetworkContent, parent, false);

            // Each holder receives the same RecyclerView this adapter was built with.
            var vh = new ViewModels.TimelineView.MultinetworkItemViewHolder(itemLayoutView, recyclerView);

            return vh;
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            // This is an exact type match, so a subclass of the holder would skip the image
            // cleanup.
            if (holder.GetType() == typeof(ViewModels.TimelineView.MultinetworkItemViewHolder))
            {
                if (((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).Image != null)
                {
                    // Clearing Glide cancels a pending load that could otherwise fill the view
                    // after it has been reused for another row.
                    Glide.Clear(((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).Image);
                    ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).Image.SetImageBitmap(null);
                }
            }
            base.OnViewRecycled(holder);
        }

        #region implemented abstract members of Adapter

        public override int ItemCount
        {
            // Adapter positions index straight into multinetworkPost.Posts.
            get { return multinetworkPost.Posts.Count; }
        }

        public void OnItemClick(int position)
        {
            // GetType equality: only a post whose runtime type is exactly PlaylistPost takes this
            // branch.
            if (multinetworkPost.GetType() == typeof(PlaylistPost))
            {
                var iPremiumManager = Resolver.Resolve<IPremiumManager>();

                // With no access to the current channel and a confirmed phone number, the user
                // gets the localized DifferentTier alert and the tap ends here.
                if (!iPremiumManager.CheckIfIHaveAccess(Resolver.Resolve<IDataManager>().CurrentChannel))
                {
                    if (Session.PhoneNumberConfirmed == true)
                    {
                        Resolver.Resolve<IUserDialogs>().Alert(2500, Resolver.Resolve<ILocalize>().GetString("DifferentTier"));
                        return;
                    }
                }
                // With no access and an unconfirmed number, the phone-number screen is added over
                // MainPageDroid on the back stack. The method does not return, so the song check
                // below still runs.
                if (!iPremiumManager.CheckIfIHaveAccess(Resolver.Resolve<IDataManager>().CurrentChannel))
                {
                    if (Session.PhoneNumberConfirmed == false)
                    {
                        ((Android.App.Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            // CommitAllowingStateLoss commits even after the activity state was
                            // saved, at the cost of the transaction being lost on restore.
                            var iPhoneNumber = XLabs.Ioc.Resolver.Resolve<IEnterPhoneNumberViewController>();
                            ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction()
                                                .AddToBackStack(null).Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)iPhoneNumber).CommitAllowingStateLoss();
                        });
                    }
                }

                // Position 0 always plays. Any other position needs CanSelectAnySong(true); for
                // example, tapping item 3 when it returns false does nothing.
                if (position == 0 || premiumLogicManager.CanSelectAnySong(true))
                {
                    DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Playlist, ((PlaylistPost)multinetworkPost).Playlist, position);
                    DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;

                    // Records the tapped index under the playlist id as key. For example, item 4
                    // of playlist 812 writes "812" → 4.
                    SaveTrackId(((PlaylistPost)multinetworkPost).Playlist.id, position);
                }
            }
            else if (multinetworkPost.GetType() == typeof(PodcastPost))
            {
                // Podcasts skip the access and position checks, so any tapped index plays.
                DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Podcast, (multinetworkPost as PodcastPost).Playlist, position);
                DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;

                SaveTrackId(((PodcastPost)multinetworkPost).Playlist.id, position);
            }
            else
            {
                // The item's timeline type decides between the full-screen text view and the
                // generic full-post loader.
                switch ((Views.Helper.CheckItemType.CheckType(multinetworkPost.Posts[position])))
                {
                    case TypePostTimeLine.TextView:
                        // The player is checked and possibly dismissed, and its view hidden,
                        // before the full-screen text view opens.
                        DroidApplication.viewPlayer.CheckStatusAndDismissPlayerIfNeeded();
                        ((Android.App.Activity)DroidApplication.currentActivity).FindViewById(Resource.Id.viewPlayerMusic).Visibility = Android.Views.ViewStates.Gone;
                        var iFragment = Resolver.Resolve<IFullScreenViewController>();
                        // Load takes the item plus its type as an int, computed again from the
                        // same item.
                        iFragment.Load(multinetworkPost.Posts[position], (int)Views.Helper.CheckItemType.CheckType(multinetworkPost.Posts[position]));
                        DroidApplication.OpenFragmentFullPost((Android.Support.V4.App.Fragment)iFragment);
                        break;
                    default:
                        // Every other item type goes to the resolved IFullPostLoader.
                        var i = XLabs.Ioc.Resolver.Resolve<IFullPostLoader>();
                        i.LoadFullPost(multinetworkPost.Posts[position]);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets each of the five child views to Visible or Gone from its flag, with audio data Gone
        /// unless requested. It then derives the bottom line from the same flags. The holder must
        /// be a MultinetworkItemViewHolder or the casts throw.
        /// </summary>
        private void SetViewsSatates(RecyclerView.ViewHolder holder, bool imageState, bool labelState, bool textState, bool videoPlayIconState, bool audioDataState = false)
        {
            ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).Image.Visibility = (imageState) ? ViewStates.Visible : ViewStates.Gone;
            ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).Label.Visibility = (labelState) ? ViewStates.Visible : ViewStates.Gone;
            ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).Text.Visibility = (textState) ? ViewStates.Visible : ViewStates.Gone;
            ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).VideoPlayIcon.Visibility = (videoPlayIconState) ? ViewStates.Visible : ViewStates.Gone;
            ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).AudioData.Visibility = (audioDataState) ? ViewStates.Visible : ViewStates.Gone;

            SetBottomLine(holder, imageState, labelState, textState, videoPlayIconState, audioDataState);
        }

        private void SaveTrackId(long trackId, int indexTrackPlayed)
        {
            // The current activity serves as the context for the default shared preferences.
            var editor = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(DroidApplication.currentActivity).Edit();

            editor.PutInt(trackId.ToString(), indexTrackPlayed);
            // Apply writes in the background without blocking the caller, unlike Commit.
            editor.Apply();
        }

        private void SetBottomLine(RecyclerView.ViewHolder holder, bool imageState, bool labelState, bool textState, bool videoPlayIconState, bool audioDataState)
        {
            // The divider shows when the image is paired with text or a label, or when audio data
            // shows. For example, image only gives Gone, image plus label gives Visible, and text
            // only gives Gone.
            if ((imageState && textState) || audioDataState || (imageState && labelState))
            {
                ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).bottomLineView.Visibility = ViewStates.Visible;
            }
            else
            {
                ((ViewModels.TimelineView.MultinetworkItemViewHolder)holder).bottomLineView.Visibility = ViewStates.Gone;
            }
        }
    }

}
