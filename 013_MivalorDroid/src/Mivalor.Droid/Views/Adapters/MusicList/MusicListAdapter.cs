/*
 * Shows the audio posts of one playlist or podcast as rows in a RecyclerView, and handles tapping,
 * sharing, adding to a user playlist, removing and reordering them. Each row is bound from the
 * post at the same index of playlist.Posts. Binding and selection events keep indexTrackPlayed
 * pointing at the highlighted row. MarkSelectedHolder makes that row the only selected one among
 * the visible rows. Each row also has a slide-out action panel (the "invader"); indexMenuOpen
 * records the one row whose panel is open, and the animation methods move the card and panel along
 * translationX. Taps go through ItemClick, which checks access, availability and premium limits
 * before raising ItemListClick and saving the tapped index in shared preferences.
 */
using System;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Preferences;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Views;
using Bellalix.Services.Player.AudioPlayerServices;
using Bellalix.Services.ShareService;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Java.Lang;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.MusicList.ViewHolder;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DownloadManager;
using Mivalor.Logic.Premium;
using static Mivalor.Logic.Settings;
using Mivalor.Utils;
using Mivalor.ViewControllers.Music.MusicCreator;
using Mivalor.ViewControllers.PhoneNumber;
using XLabs.Ioc;
using static Android.Views.ViewStates;
using IUserDialogs = Bellalix.Utils.AppMessage.IUserDialogs;
using LayoutInflater = Android.Views.LayoutInflater;
using ViewGroup = Android.Views.ViewGroup;

namespace Mivalor.Droid.Views.Adapters.MusicList
{
    public class MusicListAdapter : RecyclerView.Adapter, View.IOnClickListener, IItemTouchHelperAdapter
    {

        /// <summary>
        /// Source of the rows; Posts gives the row count, and SetDataPlaylistPost, ShareItem and
        /// AddItemToPlaylist read the inner track or episode list at the same index as Posts.
        /// </summary>
        private MultiNetworkPostBase playlist;

        private IColorsServices<Android.Graphics.Color> colorService;

        private readonly RecyclerView recyclerView;

        /// <summary>
        /// Adapter position of the row whose action panel is open, or -1 for none;
        /// ShowInvaderAnimated closes any open panel first, so at most one is recorded.
        /// </summary>
        private int indexMenuOpen;
        /// <summary>
        /// Panel offset in pixels; the animations shift by twice this, so the card moves from 0 to
        /// -210 and the panel from 210 to 0.
        /// </summary>
        private const int menuDisplacement = 105;
        /// <summary>
        /// Milliseconds for the animated open and close; the no-animation variants pass 0 instead.
        /// </summary>
        private const int animationDuration = 400;

        /// <summary>
        /// Adapter position of the highlighted (playing) row, or -1; set during binding, on a tap
        /// and by SelectItem.
        /// </summary>
        private int indexTrackPlayed;

        /// <summary>
        /// Cleared at the start of the tap handling in ItemClick and set again at its end.
        /// </summary>
        bool isClickable = true;

        private readonly IAudioPlayer audioPlayer;

        private readonly Context context;

        private readonly IPremiumLogicManager premiumLogicManager;
        private readonly IUserDialogs userDialogs;
        private readonly IShareService shareService;

        private readonly IDownloadManagerLogic downloadLogicManager;
        private readonly IOfflineManager offlineManager;

        private readonly INetworkChecker networkChecker;
        private readonly ILocalize localizeService;


        /// <summary>
        /// Switches rows between the normal layout (menu button) and the edit layout (reorder
        /// handle, alpha and rubbish icons); also gates OnItemMove.
        /// </summary>
        public bool IsEditable { get; set; }
        /// <summary>
        /// Raised with the tapped row's position; ItemClick invokes it directly, so a handler has
        /// to be attached before rows can be tapped.
        /// </summary>
        public EventHandler<int> ItemListClick;
        /// <summary>
        /// Raised by outside code to highlight a row; the constructor subscribes OnSelectItem to
        /// it.
        /// </summary>
        public EventHandler<int> SelectItem;
        /// <summary>
        /// Raised by outside code to clear highlights; routed to DeselectAllItems through
        /// OnDeselectAllItem.
        /// </summary>
        public EventHandler DeselectAllItem;

        /// <summary>
        /// Some services are passed in and the rest are taken from the XLabs Resolver; the adapter
        /// also subscribes to the download manager so rows refresh when a track finishes
        /// downloading.
        /// </summary>
        public MusicListAdapter(MultiNetworkPostBase playlist, IColorsServices<Android.Graphics.Color> colorService, RecyclerView recyclerView, IAudioPlayer audioPlayer, Context ctx, IUserDialogs userDialogs, INetworkChecker networkChecker, ILocalize localizeService)
        {
            this.playlist = playlist;
            this.colorService = colorService;
            this.recyclerView = recyclerView;
            this.audioPlayer = audioPlayer;
            this.offlineManager = Resolver.Resolve<IOfflineManager>();
            this.premiumLogicManager = Resolver.Resolve<IPremiumLogicManager>();

            // -1 in both means no open panel and no highlighted row until binding or a tap sets
            // them.
            this.indexMenuOpen = -1;
            this.indexTrackPlayed = -1;

            this.SelectItem += this.OnSelectItem;
            this.DeselectAllItem += this.OnDeselectAllItem;
            this.context = ctx;

            this.shareService = Resolver.Resolve<IShareService>();

            this.downloadLogicManager = Resolver.Resolve<IDownloadManagerLogic>();
            this.downloadLogicManager.OnTrackDownloaded += OnNewDownload;

            this.networkChecker = networkChecker;
            this.userDialogs = userDialogs;

            this.localizeService = localizeService;

        }


        /// <summary>
        /// Handles a finished download whose event argument is the track id as text; only playlist
        /// containers react. Example: tracks with ids [7, 12, 30] and e = "12" give index 1, so row
        /// 1 is rebound and can show its offline mark.
        /// </summary>
        public void OnNewDownload(object sender, string e)
        {
            if (!(playlist is PlaylistPost))
            {
                return;
            }
            // Convert.ToInt64 throws a FormatException if the text is not a whole number.
            long trackId = Convert.ToInt64(e);
            // Pairing each track with its index and projecting to int? lets FirstOrDefault return
            // null when no id matches, so a missing track is distinguishable from a match at index
            // 0.
            var indexes = (from track in ((Playlist)((PlaylistPost)playlist).Playlist).tracks.Select((value, index) => new { value, index })
                           where track.value.id == trackId
                           select new int?(track.index)).FirstOrDefault();
            if (indexes != null)
            {
                // The rebind is posted through the current activity's RunOnUiThread, so the
                // RecyclerView is only changed on the UI thread whichever thread raised the
                // download event.
                var index = indexes.Value;

                ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    base.NotifyItemChanged(index);
                });
            }

        }


        // Create new views (invoked by the layout manager)
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.From(parent.Context);
            // attachToRoot is false because the RecyclerView attaches the row view itself.
            var itemView = inflater.Inflate(Resource.Layout.PlaylistItemLayout, parent, false);

            TextView songTitle = (TextView)itemView.FindViewById(Resource.Id.songTitle);
            TextView artistName = (TextView)itemView.FindViewById(Resource.Id.artistName);
            RelativeLayout menuButton = (RelativeLayout)itemView.FindViewById(Resource.Id.menuButton);
            ImageView menuImageButton = (ImageView)itemView.FindViewById(Resource.Id.menuImageButton);
            ImageView coverImage = (ImageView)itemView.FindViewById(Resource.Id.coverImage);
            ImageView addButton = (ImageView)itemView.FindViewById(Resource.Id.addButton);
            RelativeLayout invader = (RelativeLayout)itemView.FindViewById(Resource.Id.invader);
            RelativeLayout card = (RelativeLayout)itemView.FindViewById(Resource.Id.card);
            RelativeLayout backGroundColor = (RelativeLayout)itemView.FindViewById(Resource.Id.backGroundColor);
            RelativeLayout backgroundCard = (RelativeLayout)itemView.FindViewById(Resource.Id.backgroundCard);
            ImageView shareButton = (ImageView)itemView.FindViewById(Resource.Id.shareButton);
            ImageView offlineMusicPlayerControl = (ImageView)itemView.FindViewById(Resource.Id.offlineCheck);

            //Key of reorder
            ImageView reorderImageView = (ImageView)itemView.FindViewById(Resource.Id.reorder_grey_imageview_id);
            ImageView alphaImageView = (ImageView)itemView.FindViewById(Resource.Id.alpha_image_view_id);
            ImageView rubbishImageView = (ImageView)itemView.FindViewById(Resource.Id.rubbish_image_view_id);


            // Sets the edit or normal controls for a new view; SetDataPlaylistPost sets them again
            // on every bind, because a holder built before IsEditable changed can be reused.
            if (this.IsEditable)
            {
                reorderImageView.Visibility = Visible;
                menuImageButton.Visibility = ViewStates.Gone;
                alphaImageView.Visibility = Visible;
                rubbishImageView.Visibility = Visible;
            }
            else
            {
                reorderImageView.Visibility = ViewStates.Gone;
                menuImageButton.Visibility = Visible;
                alphaImageView.Visibility = ViewStates.Gone;
                rubbishImageView.Visibility = ViewStates.Gone;

            }



            // The holder gets the callbacks for its buttons: ShowMenu and ItemClick take the
            // holder, while the add, share and remove actions take a position.
            return new MusicListViewHolder(itemView, songTitle, artistName, menuButton, coverImage, invader, card, backGroundColor, menuImageButton, backgroundCard, addButton, shareButton, reorderImageView, alphaImageView, rubbishImageView, offlineMusicPlayerControl, ShowMenu, AddItemToPlaylist, ShareItem, ItemClick, RemoveItemFromPlayList, colorService);
        }

        // Contents of the view get replaced with our dataset (invoked by the layout manager)
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Every post is cast to AudioPost; the position argument is passed directly because
            // ItemPosition is assigned only afterwards.
            SetDataPlaylistPost((MusicListViewHolder)holder, ((AudioPost)playlist.Posts[position]), position);
            //set Positions

            ((MusicListViewHolder)holder).ItemPosition = position;

            // Runs after SetDataPlaylistPost because binding can move indexTrackPlayed to this
            // row.
            MarkSelectedHolder((MusicListViewHolder)holder);

            // A row whose panel was open is redrawn open without animation; any other row is
            // snapped closed, so a reused holder does not keep the panel of the row it showed
            // before.
            if (this.indexMenuOpen != -1 && this.indexMenuOpen == position)
            {
                this.ShowInvaderAnimatedWithoutAnimation((MusicListViewHolder)holder);
            }
            else
            {
                this.HideInvaderAnimated((MusicListViewHolder)holder);
            }
        }

        public void OnClick(View v)
        {
        }
        #region InterfaceAssets

        /// <summary>
        /// Returns 0 when Posts is null; playlist itself must not be null.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (playlist.Posts != null)
                    return this.playlist.Posts.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Called by the item touch helper while a row is dragged; only in edit mode does it move
        /// the row and swap the two posts, and returning false refuses the move.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            if (IsEditable)
            {
                this.NotifyItemMoved(fromPosition, toPosition);

                //Control reorder
                Utilities.Swap(playlist.Posts, fromPosition, toPosition);

                return true;
            }
            return false;
        }
        public void OnItemDismiss(int position)
        {
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return false;
        }

        /// <summary>
        /// Reapplies the highlight when a row comes back on screen, because indexTrackPlayed may
        /// have changed while it was detached.
        /// </summary>
        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            this.MarkSelectedHolder((MusicListViewHolder)holder);
            base.OnViewAttachedToWindow(holder);
        }



        #endregion

        #region Set Data Playlist Method

        /// <summary>
        /// Fills one row from a post: TextData becomes the song title, Title the artist, the cover
        /// is loaded at Min resolution, and the background takes the playlist colour.
        /// </summary>
        private void SetDataPlaylistPost(MusicListViewHolder viewHolder, AudioPost myPost, int position)
        {
            viewHolder.SongTitle.Text = myPost.TextData;
            viewHolder.ArtistName.Text = myPost.Title;

            viewHolder.LoadImageUrl(ImageFormatService.ToSpecificFormat(myPost.ImageData, ResolutionMusicType.Min));
            viewHolder.BackGroundColor.SetBackgroundColor(this.colorService.GetColor(playlist.Color));

            // The exact type checks mean a post whose container is not exactly Playlist is treated
            // as available; for a Playlist, First throws if no track's id text equals the post Id.
            if (myPost.GetType() == typeof(AudioPost) && ((AudioPost)myPost).Playlist.GetType() == typeof(Playlist))
            {
                //Avalaible
                viewHolder.IsAvailable = ((Playlist)((Bellalix.Models.Views.AudioPost)myPost).Playlist).tracks.First(t => t.id.ToString() == myPost.Id).available;
            }
            else
            {
                viewHolder.IsAvailable = true;
            }

            if (myPost.GetType() == typeof(AudioPost) && ((AudioPost)myPost).Playlist.GetType() == typeof(Podcast))
            {
                // Podcast rows dim the add button to 0.3 alpha; AddItemToPlaylist answers podcasts
                // with a NotAvailable alert.
                viewHolder.AddButton.Alpha = 0.3f;

            }

            //Check if it's the playing track and mark it
            if (this.audioPlayer.playlist != null && myPost.GetType() == typeof(AudioPost))
            {
                if (DroidApplication.viewPlayer.IsMiniPlayerOpen() || DroidApplication.viewPlayer.IsFullPlayerOpen())
                {
                    if (((AudioPost)myPost).Playlist.id == this.audioPlayer.playlist.id)
                    {
                        if (((AudioPost)myPost).Playlist.GetType() == typeof(Playlist) &&
                            ((Playlist)this.audioPlayer.playlist).tracks[this.audioPlayer.GetOriginalTrackPosition()].id == ((Playlist)((AudioPost)myPost).Playlist).tracks[position].id)
                        {
                            this.indexTrackPlayed = position;
                        }
                        else if (((AudioPost)myPost).Playlist.GetType() == typeof(Podcast) &&
                            ((Podcast)this.audioPlayer.playlist).Episodes[this.audioPlayer.GetOriginalTrackPosition()].id == ((Podcast)((AudioPost)myPost).Playlist).Episodes[position].id)
                        {
                            this.indexTrackPlayed = position;
                        }
                    }
                }
            }


            // Repeated per bind so a reused holder matches the current IsEditable value.
            if (IsEditable)
            {
                viewHolder.ReorderImageView.Visibility = Visible;
                viewHolder.AlphaImageView.Visibility = Visible;
                viewHolder.RubbishImageView.Visibility = Visible;
                viewHolder.MenuImageButton.Visibility = ViewStates.Gone;
            }
            else
            {
                viewHolder.ReorderImageView.Visibility = ViewStates.Gone;
                viewHolder.AlphaImageView.Visibility = ViewStates.Gone;
                viewHolder.RubbishImageView.Visibility = ViewStates.Gone;
                viewHolder.MenuImageButton.Visibility = Visible;

            }


            // The offline check mark shows only when the container is a Playlist stored offline,
            // the list is not in edit mode, and this track itself is offline; every other case
            // hides it.
            if (myPost.Playlist.GetType() == typeof(Playlist))
            {
                if (this.offlineManager.IsPlaylistOffline(((Playlist)myPost.Playlist).id.ToString()) && !IsEditable)
                {
                    if (this.offlineManager.IsTrackOffline(myPost.Id))
                    {
                        viewHolder.OfflineCheck.Visibility = Visible;
                    }
                    else
                    {
                        viewHolder.OfflineCheck.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    viewHolder.OfflineCheck.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                viewHolder.OfflineCheck.Visibility = ViewStates.Gone;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Opened from a row's menu button; closing of any other open panel happens inside
        /// ShowInvaderAnimated.
        /// </summary>
        private void ShowMenu(MusicListViewHolder musicListViewHolder)
        {
            this.ShowInvaderAnimated(musicListViewHolder);
        }

        /// <summary>
        /// Shares the track or episode at the given position using its Normal-resolution image and
        /// name; a channel id is sent only when the current channel differs from this playlist,
        /// otherwise null. Containers other than PlaylistPost and PodcastPost share nothing.
        /// </summary>
        private void ShareItem(int position)
        {
            string channelId = null;
            if (DroidApplication.CurrentChannel.Id != playlist.Id)
            {
                channelId = DroidApplication.CurrentChannel.Id;
            }
            if (playlist.GetType() == typeof(PlaylistPost))
            {
                shareService.ShareLink(channelId, playlist.Id, playlist.Posts[position].Id, ImageFormatService.ToSpecificFormat(((Playlist)((PlaylistPost)playlist).Playlist).tracks[position].imagesUrl, ResolutionMusicType.Normal), ((Playlist)((PlaylistPost)playlist).Playlist).tracks[position].name, true);

            }

            else if (playlist.GetType() == typeof(PodcastPost))
            {
                shareService.ShareLink(channelId, playlist.Id, playlist.Posts[position].Id, ImageFormatService.ToSpecificFormat(((Podcast)((PodcastPost)playlist).Playlist).Episodes[position].imagesUrl, ResolutionMusicType.Normal), ((Podcast)((PodcastPost)playlist).Playlist).Episodes[position].name, true);
            }
        }

        /// <summary>
        /// Only playlist tracks can be added: in offline mode a NoNetwork alert ends it, and when
        /// UserPlaylistAvailable is false nothing happens. Otherwise the creator screen is loaded
        /// with the track id and Normal-resolution image and opened as a full fragment.
        /// </summary>
        private void AddItemToPlaylist(int position)
        {

            if (playlist.GetType() == typeof(PlaylistPost))
            {
                if (this.networkChecker.IsOfflineMode())
                {
                    this.userDialogs.Alert(this.localizeService.GetString("NoNetwork"), null, null, null, null, null, null);

                    return;
                }

                if (this.premiumLogicManager.UserPlaylistAvailable())
                {

                    ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                    {
                        var musicUserCreator = Resolver.Resolve<IMusicUserCreatorViewController>();


                        musicUserCreator.Load(((Playlist)((PlaylistPost)playlist).Playlist).tracks[position].id.ToString(), ImageFormatService.ToSpecificFormat(((Playlist)((PlaylistPost)playlist).Playlist).tracks[position].imagesUrl, ResolutionMusicType.Normal));

                        DroidApplication.OpenFragmentFullPost((Android.Support.V4.App.Fragment)musicUserCreator);

                    });
                }
            }
            else
            {
                this.userDialogs.Alert(Resolver.Resolve<ILocalize>().GetString("NotAvailable"));
            }
        }

        /// <summary>
        /// Tap handling checks in this order: channel access for playlists, track availability, the
        /// premium single-song limit, then the clickable guard; each failed check ends the method.
        /// </summary>
        private void ItemClick(MusicListViewHolder musicListViewHolder)
        {

            if (playlist.GetType() == typeof(PlaylistPost))
            {
                // Without access, a confirmed phone number gets a DifferentTier alert, while an
                // unconfirmed one (next check, which reads the current channel from IDataManager)
                // opens the phone-number screen instead.
                if (!Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(DroidApplication.CurrentChannel) && Session.PhoneNumberConfirmed == true)
                {
                    this.userDialogs.Alert(Resolver.Resolve<ILocalize>().GetString("DifferentTier"));
                    return;
                }


                if (!Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(Resolver.Resolve<IDataManager>().CurrentChannel) && Session.PhoneNumberConfirmed == false)
                {
                    ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                    {
                        // The phone-number screen is added over MainPageDroid with a back-stack
                        // entry; CommitAllowingStateLoss commits it even if the activity has
                        // already saved its state.
                        var enterPhoneNumber = Resolver.Resolve<IEnterPhoneNumberViewController>();
                        ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().AddToBackStack(null).Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)enterPhoneNumber).CommitAllowingStateLoss();

                    });
                    return;
                }
            }


            if (!musicListViewHolder.IsAvailable)
            {
                this.userDialogs.Alert(Resolver.Resolve<ILocalize>().GetString("MusicListMessageAlertAvalaible"));

                return;
            }
            #region PlaylistPostIndexs

            // When the user cannot pick any song, only row 0 of a playlist is playable; tapping
            // another row just keeps it selected if it is the playing row, or unselects it, and
            // plays nothing. Example: row 2 tapped while row 0 plays leaves row 2 unselected.
            if (playlist.GetType() == typeof(PlaylistPost) && musicListViewHolder.ItemPosition != 0 && !this.premiumLogicManager.CanSelectAnySong(true))
            {
                if (musicListViewHolder.ItemPosition == this.indexTrackPlayed)
                {
                    this.DeselectAllItems();
                    musicListViewHolder.SetSelected(true);
                }
                else
                {

                    musicListViewHolder.SetSelected(false);
                }
                return;
            }
            #endregion
            if (this.isClickable)
            {
                this.isClickable = false;

                // Tapping the row whose panel is open plays nothing; it falls through to closing
                // the panel.
                if (this.indexMenuOpen == -1 || this.indexMenuOpen != musicListViewHolder.ItemPosition)
                {
                    if (!this.IsEditable)
                    {
                        this.ItemListClick(this, musicListViewHolder.ItemPosition);

                        // deselect last playingPlaylist
                        if (this.indexTrackPlayed > -1)
                        {
                            var viewHolder = (MusicListViewHolder)this.recyclerView.FindViewHolderForAdapterPosition(this.indexTrackPlayed);
                            if (viewHolder != null)
                                this.MarkSelectedHolder(viewHolder);
                        }

                        // Records which channel the player was started from.
                        DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;

                        //Set variables
                        this.indexTrackPlayed = musicListViewHolder.ItemPosition;
                        this.NotifyItemChanged(musicListViewHolder.ItemPosition);


                        //Save Tracking Playlist
                        var edit = PreferenceManager.GetDefaultSharedPreferences(DroidApplication.currentActivity).Edit();
                        if (this.playlist != null)
                        {
                            if (this.playlist.GetType() == typeof(PlaylistPost))
                            {
                                edit.PutInt(((Playlist)((PlaylistPost)this.playlist).Playlist).id.ToString(), this.indexTrackPlayed);
                                edit.Apply();
                            }
                            else if (this.playlist.GetType() == typeof(PodcastPost))
                            {
                                edit.PutInt(((Podcast)((PodcastPost)this.playlist).Playlist).id.ToString(), this.indexTrackPlayed);
                                edit.Apply();
                            }
                        }
                    }

                }

                // Every tap that passes the checks closes the open panel, including in edit mode.
                this.HideInvaderAnimated();
                this.isClickable = true;
            }
        }
        #endregion

        #region Animations
        /// <summary>
        /// Closes any open panel, then over 400 ms slides the card from 0 to -210 and the panel
        /// from 210 to 0, hiding the menu button, and records this row as open.
        /// </summary>
        private void ShowInvaderAnimated(MusicListViewHolder musicListViewHolder)
        {
            this.HideInvaderAnimated();
            var slidingCard = this.SetAnimator(musicListViewHolder.Card, 0, 0 - menuDisplacement * 2, animationDuration);
            var slidingInvader = this.SetAnimator(musicListViewHolder.Invader, menuDisplacement * 2, 0, animationDuration);

            musicListViewHolder.MenuButton.Visibility = ViewStates.Gone;
            musicListViewHolder.Invader.Visibility = ViewStates.Visible;

            ((Android.Animation.Animator)slidingCard).Start();
            ((Android.Animation.Animator)slidingInvader).Start();

            ((Java.Lang.Object)slidingCard).Dispose();
            ((Java.Lang.Object)slidingInvader).Dispose();

            this.indexMenuOpen = musicListViewHolder.Position;
        }

        /// <summary>
        /// Same as ShowInvaderAnimated with zero duration; binding uses it so a restored row
        /// appears already open.
        /// </summary>
        private void ShowInvaderAnimatedWithoutAnimation(MusicListViewHolder musicListViewHolder)
        {
            this.HideInvaderAnimated();
            var slidingCard = this.SetAnimator(musicListViewHolder.Card, 0, 0 - menuDisplacement * 2, 0);
            var slidingInvader = this.SetAnimator(musicListViewHolder.Invader, menuDisplacement * 2, 0, 0);

            musicListViewHolder.MenuButton.Visibility = ViewStates.Gone;
            musicListViewHolder.Invader.Visibility = ViewStates.Visible;

            ((Android.Animation.Animator)slidingCard).Start();
            ((Android.Animation.Animator)slidingInvader).Start();

            ((Java.Lang.Object)slidingCard).Dispose();
            ((Java.Lang.Object)slidingInvader).Dispose();

            this.indexMenuOpen = musicListViewHolder.Position;
        }

        /// <summary>
        /// Closes the recorded panel by running the opening animators in reverse (card -210 to 0,
        /// panel 0 to 210). If that row is off screen there is no holder and nothing animates.
        /// indexMenuOpen is reset to -1 in every case.
        /// </summary>
        private void HideInvaderAnimated()
        {
            if (this.indexMenuOpen > -1)
            {
                var musicListViewHolder = (MusicListViewHolder)this.recyclerView.FindViewHolderForAdapterPosition(this.indexMenuOpen);
                if (musicListViewHolder != null)
                {
                    var slidingCard = this.SetAnimator(musicListViewHolder.Card, 0, 0 - menuDisplacement * 2, animationDuration);
                    var slidingInvader = this.SetAnimator(musicListViewHolder.Invader, menuDisplacement * 2, 0, animationDuration);
                    slidingCard.Reverse();
                    slidingInvader.Reverse();

                    // The panel is hidden and the menu button restored only when the card
                    // animation ends.
                    slidingCard.AnimationEnd += (sender2, e2) =>
                    {
                        musicListViewHolder.Invader.Visibility = ViewStates.Gone;
                        musicListViewHolder.MenuButton.Visibility = ViewStates.Visible;
                    };
                    ((Java.Lang.Object)slidingCard).Dispose();
                    ((Java.Lang.Object)slidingInvader).Dispose();
                }
            }

            this.indexMenuOpen = -1;
        }

        /// <summary>
        /// Closes the panel of the given holder at once; binding uses it to reset reused rows, and
        /// it leaves indexMenuOpen unchanged.
        /// </summary>
        private void HideInvaderAnimated(MusicListViewHolder musicListViewHolder)
        {

            var slidingCard = this.SetAnimator(musicListViewHolder.Card, 0, 0 - menuDisplacement * 2, 0);
            var slidingInvader = this.SetAnimator(musicListViewHolder.Invader, menuDisplacement * 2, 0, 0);
            slidingCard.Reverse();
            slidingInvader.Reverse();

            slidingCard.AnimationEnd += (sender2, e2) =>
            {
                musicListViewHolder.Invader.Visibility = ViewStates.Gone;
                musicListViewHolder.MenuButton.Visibility = ViewStates.Visible;
            };
            ((Java.Lang.Object)slidingCard).Dispose();
            ((Java.Lang.Object)slidingInvader).Dispose();

        }


        /// <summary>
        /// Builds an animator that moves the target's translationX from the initial to the final
        /// value over the duration in milliseconds.
        /// </summary>
        private ObjectAnimator SetAnimator(Java.Lang.Object target, float initialPosition, float finalPosition, int duration)
        {
            var animator = ObjectAnimator.OfFloat(target, "translationX", initialPosition, finalPosition);
            animator.SetDuration(duration);
            return animator;
        }

        #endregion
        /// <summary>
        /// Ignores -1. Otherwise records the position and, on the UI thread, highlights that row if
        /// its holder is on screen, or clears all visible highlights when it is not.
        /// </summary>
        private void OnSelectItem(object sender, int position)
        {
            if (position != -1)
            {
                this.indexTrackPlayed = position;

                ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    var viewHolder = (MusicListViewHolder)this.recyclerView.FindViewHolderForAdapterPosition(position);

                    if (viewHolder != null)
                    {
                        this.MarkSelectedHolder(viewHolder);
                    }
                    else
                    {
                        this.DeselectAllItems();
                    }
                });
            }
        }

        private void OnDeselectAllItem(object sender, EventArgs e)
        {
            this.DeselectAllItems();
        }

        /// <summary>
        /// The layout manager must be a LinearLayoutManager. The visible range is read on the
        /// calling thread and the loop runs on the UI thread. Both ends are -1 when nothing is
        /// visible, which the i &gt;= 0 check skips.
        /// </summary>
        private void DeselectAllItems()
        {
            var firstVisibleView = ((LinearLayoutManager)this.recyclerView.GetLayoutManager()).FindFirstVisibleItemPosition();
            var lastVisibleView = ((LinearLayoutManager)this.recyclerView.GetLayoutManager()).FindLastVisibleItemPosition();

            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                for (int i = firstVisibleView; i <= lastVisibleView; i++)
                {
                    if (i >= 0)
                    {
                        var musicPlayerViewHolder = (MusicListViewHolder)this.recyclerView.FindViewHolderForAdapterPosition(i);
                        if (musicPlayerViewHolder != null)
                            musicPlayerViewHolder.SetSelected(false);
                    }
                }
            });
        }

        /// <summary>
        /// Only playlist posts can be removed: the post leaves Posts and the row removal is
        /// animated on the UI thread; other containers show a short NotAvailable toast.
        /// </summary>
        private void RemoveItemFromPlayList(int position)
        {
            if (playlist.GetType() == typeof(PlaylistPost))
            {
                ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    var musicUserCreator = Resolver.Resolve<IMusicUserCreatorViewController>();


                    playlist.Posts.RemoveAt(position);
                    NotifyItemRemoved(position);

                });
            }
            else
            {
                Toast.MakeText(DroidApplication.currentActivity, Resolver.Resolve<ILocalize>().GetString("NotAvailable"), ToastLength.Short).Show();
            }
        
        }

        /// <summary>
        /// Only the row at indexTrackPlayed ends up selected: clearing every visible row first
        /// keeps a single highlight on screen.
        /// </summary>
        private void MarkSelectedHolder(MusicListViewHolder holder)
        {
            if (holder.ItemPosition == this.indexTrackPlayed)
            {
                this.DeselectAllItems();
                holder.SetSelected(true);
            }
            else
            {
                holder.SetSelected(false);
            }
        }
    }
}
