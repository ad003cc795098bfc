/*
 * Shows one playlist or podcast as a list screen, and lets the user play, reorder, clear, share or
 * save that list for offline use. Load must store the list before the view is created, because
 * OnCreateView builds the MusicListView and the MusicListAdapter from it. Taps on list items go
 * through ItemListClick to PlayMusicList, which opens the app-wide player. The player's
 * track-change and dismiss events come back as SelectItem and DeselectAllItem, which mark the
 * playing row and save its position. Edit, Done and Remove switch the adapter and the drag
 * callback between view mode and reorder mode, and send the new order to the server.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Channels.Logic.Music.Offline;
using Bellalix.Models.Channels;
using Bellalix.Models.Music;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Views;
using Bellalix.Services.Player;
using Bellalix.Services.Player.Droid;
using Bellalix.Services.ShareService;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.Adapters.MusicList;
using Mivalor.Droid.Views.Music.MusicList;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DownloadManager;
using Mivalor.Logic.Music;
using Mivalor.Logic.Premium;
using static Mivalor.Logic.Settings;
using Mivalor.ViewControllers.Music.MusicList;
using Mivalor.ViewControllers.PhoneNumber;
using System;
using System.Collections.Generic;
using System.Linq;
using XLabs.Ioc;
using static Android.Views.ViewGroup;

namespace Mivalor.Droid.ViewControllers.MusicList
{
    public class MusicListViewController : AnimationFragmentController, IMusicListViewController, IOnStartDragListener
    {
        /// <summary>
        /// Public static key string; it is not read anywhere in this class.
        /// </summary>
        public static string EXTRA_MUSIC_LIST = "mivalor.droid.viewcontrollers.music.musiclist";
        /// <summary>
        /// The list being shown, set by Load; nearly every handler casts it to PlaylistPost or
        /// PodcastPost after checking its exact runtime type.
        /// </summary>
        private MultiNetworkPostBase musiclist;
        private View view;
        private MusicListAdapter musicListAdapter;
        private IColorsServices<Color> colorService;
        private IAudioPlayerRegistrationManager servicesManager;
        private IShareService shareService;
        private LinearLayoutManager linearLayoutManager;
        private readonly IOfflineManager offlineManager;
        private readonly ILocalize localizeService;
        private readonly IDataManager dataManager;
        private readonly IMusicManager musicManager;
        private ItemTouchHelper itemTouchHelper;
        private MusicListView musicListView;
        /// <summary>
        /// Kept as a field so Edit, Done and Remove can flip IsMoveActive on the same callback that
        /// the ItemTouchHelper uses.
        /// </summary>
        private ItemTouchHelper.Callback callback;

        private readonly INetworkChecker networkChecker;
        private IUserDialogs userDialog;

        private IPremiumLogicManager premiumLogicManager = null;
        private IVisualElementsAvailabilityManager visualElementsAvailabilityManager;

        public MusicListViewController(IColorsServices<Color> colorService,
           IAudioPlayerRegistrationManager servicesManager, ILocalize localizeService, IShareService shareService, IMusicManager musicManager, IUserDialogs userDialog, IOfflineManager offlineManager, IDataManager dataManager, INetworkChecker networkChecker,
           IPremiumLogicManager premiumLogicManager, IVisualElementsAvailabilityManager visualElementsAvailabilityManager)
            : base()
        {
            this.colorService = colorService;
            this.servicesManager = servicesManager;
            this.shareService = shareService;
            this.localizeService = localizeService;
            this.musicManager = musicManager;
            // userDialog comes from the IoC Resolver here, not from the constructor argument of
            // the same name.
            this.userDialog = Resolver.Resolve<IUserDialogs>();
            this.offlineManager = offlineManager;
            this.dataManager = dataManager;
            this.networkChecker = networkChecker;
            this.premiumLogicManager = premiumLogicManager;
            this.visualElementsAvailabilityManager = visualElementsAvailabilityManager;
        }

        /// <summary>
        /// Must run before OnCreateView, which reads musiclist right away.
        /// </summary>
        public void Load(MultiNetworkPostBase multiNetworkPostBase)
        {
            this.musiclist = multiNetworkPostBase;
        }

        public void Load(Channel channel)
        {
            // do nothing
        }

        /// <summary>
        /// The adapter and touch helper are built in UpdateListUI here, before OnViewCreated
        /// subscribes SelectItem and DeselectAllItem, because those handlers call into
        /// musicListAdapter.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            linearLayoutManager = new LinearLayoutManager(this.Context);
            this.view = inflater.Inflate(Resource.Layout.PlaylistLayout, container, false);
            this.musicListView = new MusicListView(view, colorService, localizeService, this.Context, this.dataManager, this.visualElementsAvailabilityManager);
            musicListView.SetData(musiclist);

            UpdateListUI();

            musicListView.OnShare += OnShareEvent;
            musicListView.OnBack += OnBackEvent;
            musicListView.OnSwitch += OnSwitchEvent;
            musicListView.OnEdit += OnEditEvent;
            musicListView.OnDone += OnDoneEvent;
            musicListView.OnRemove += OnRemoveEvent;

            // Shows the edit button only when the list reports itself as editable.
            if (musiclist.IsEditable)
            {
                this.musicListView.SetEditButton(true);
            }
            else
            {
                this.musicListView.SetEditButton(false);
            }

            // && binds tighter than ||, so this branch runs when the player holds a playlist and
            // the mini player is open, or whenever the full player is open.
            if (((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().playlist != null && DroidApplication.viewPlayer.IsMiniPlayerOpen() || DroidApplication.viewPlayer.IsFullPlayerOpen())
            {
                // Scrolls only when the playing list has the same runtime type and id as this
                // list, so the view opens at the current track.
                if ((musiclist.GetType() == typeof(PlaylistPost) && ((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().playlist.GetType() == ((PlaylistPost)musiclist).Playlist.GetType() && ((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().playlist.id == ((PlaylistPost)musiclist).Playlist.id) ||
                    (musiclist.GetType() == typeof(PodcastPost) && ((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().playlist.GetType() == ((PodcastPost)musiclist).Playlist.GetType() && ((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().playlist.id == ((PodcastPost)musiclist).Playlist.id))
                {
                    musicListView.RecyclerView.GetLayoutManager().ScrollToPosition(((AudioPlayerRegistrationManager)servicesManager).AudioPlayer().GetOriginalTrackPosition());
                }
            }

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // viewPlayer is shared by the whole app, so removing the handlers before adding them
            // stops them from stacking up when this view is created again.
            DroidApplication.viewPlayer.OnDismiss -= DeselectAllItem;
            DroidApplication.viewPlayer.OnChangeTrack -= SelectItem;

            DroidApplication.viewPlayer.OnDismiss += DeselectAllItem;
            DroidApplication.viewPlayer.OnChangeTrack += SelectItem;

            // Only playlists can be offline; the switch starts checked when the offline manager
            // already holds this playlist's id.
            if (musiclist.GetType() == typeof(PlaylistPost))
            {
                if (offlineManager.IsPlaylistOffline(((PlaylistPost)musiclist).Playlist.id.ToString()))
                {
                    musicListView.offlineSwitch.Checked = true;
                }
            }
        }

        /// <summary>
        /// Detaches every handler first, so the app-wide player and the download manager do not
        /// call into a view that has been torn down.
        /// </summary>
        public override void OnDestroyView()
        {
            UnsubscribeAllEvents();
            base.OnDestroyView();
        }

        /// <summary>
        /// Called from list rows to start a drag by hand through the shared ItemTouchHelper.
        /// </summary>
        public void OnStartDrag(RecyclerView.ViewHolder viewHolder)
        {
            itemTouchHelper.StartDrag(viewHolder);
        }

        /// <summary>
        /// Reports back to the target fragment with result code 0 and returns false, without
        /// popping the back stack itself.
        /// </summary>
        public bool OnBackPressed()
        {
            SendResultBack(0, musiclist.Posts);
            return false;
        }

        #region Private Method

        /// <summary>
        /// Maps a track id from the player to its row index. For example, id 42 sitting third in
        /// playlist 17 gives index 2, which is highlighted and then saved in shared preferences
        /// under the key "17".
        /// </summary>
        private void SelectItem(object sender, long id)
        {
            int itemPosition = -1;
            int count = 0;
            if (this.musiclist.GetType() == typeof(PlaylistPost))
            {
                count = ((Playlist)((PlaylistPost)this.musiclist).Playlist).tracks.Count();
                // FirstOrDefault gives null when no item has the id, so IndexOf then yields -1 and
                // the range check below skips the update.
                Track item = ((Playlist)((PlaylistPost)this.musiclist).Playlist).tracks.FirstOrDefault(c => c.id == id);
                itemPosition = ((Playlist)((PlaylistPost)this.musiclist).Playlist).tracks.IndexOf(item);
            }
            else if (this.musiclist.GetType() == typeof(PodcastPost))
            {
                count = ((Podcast)((PodcastPost)this.musiclist).Playlist).Episodes.Count();
                PodcastEpisode item = ((Podcast)((PodcastPost)this.musiclist).Playlist).Episodes.FirstOrDefault(c => c.id == id);
                itemPosition = ((Podcast)((PodcastPost)this.musiclist).Playlist).Episodes.IndexOf(item);
            }

            // The adapter call is sent to the UI thread, because the player event may be raised on
            // another thread.
            if (itemPosition >= 0 && itemPosition < count)
            {
                DroidApplication.currentActivity.RunOnUiThread(() => musicListAdapter.SelectItem(this, itemPosition));

                ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(DroidApplication.currentActivity).Edit();
                if (this.musiclist != null)
                {
                    // The position is saved only when the list has a non-empty Id; the key is the
                    // inner playlist or podcast id, not that Id.
                    if (this.musiclist.Id?.Length > 0)
                    {
                        long playlistId = -1;
                        if (this.musiclist.GetType() == typeof(PlaylistPost))
                        {
                            playlistId = ((Playlist)((PlaylistPost)this.musiclist).Playlist).id;
                        }
                        else if (this.musiclist.GetType() == typeof(PodcastPost))
                        {
                            playlistId = ((Podcast)((PodcastPost)this.musiclist).Playlist).id;
                        }

                        // -1 stays when the list is neither a PlaylistPost nor a PodcastPost, so
                        // nothing is written.
                        if (playlistId != -1)
                        {
                            editor.PutInt(playlistId.ToString(), itemPosition);
                            editor.Apply();
                        }
                    }
                }
            }
        }

        private void DeselectAllItem(object sender, EventArgs e)
        {
            musicListAdapter.DeselectAllItem(this, EventArgs.Empty);
        }

        /// <summary>
        /// Before a playlist plays, the user's access to the current channel is checked against
        /// their tier and phone confirmation.
        /// </summary>
        private void PlayMusicList(int position)
        {
            if (musiclist.GetType() == typeof(PlaylistPost))
            {
                var premiumManager = Resolver.Resolve<IPremiumManager>();
                var dataManager = Resolver.Resolve<IDataManager>();
                var userDialog = Resolver.Resolve<IUserDialogs>();

                // With no access and a confirmed phone number, a short alert is shown and playback
                // stops here.
                if (!premiumManager.CheckIfIHaveAccess(dataManager.CurrentChannel))
                {
                    var phoneNumberConfirmed = Session.PhoneNumberConfirmed;
                    if (phoneNumberConfirmed == true)
                    {
                        var localizer = Resolver.Resolve<ILocalize>();
                        userDialog.Alert(2500, localizer.GetString("DifferentTier"));
                        return;
                    }
                }

                // With no access and no confirmed phone number, the phone entry screen is pushed
                // on the back stack; there is no return, so the code below still runs.
                if (!premiumManager.CheckIfIHaveAccess(dataManager.CurrentChannel))
                {
                    var phoneNumberConfirmed = Session.PhoneNumberConfirmed;
                    if (phoneNumberConfirmed == false)
                    {
                        DroidApplication.currentActivity.RunOnUiThread(() =>
                        {
                            var vc = Resolver.Resolve<IEnterPhoneNumberViewController>();
                            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().AddToBackStack(null).Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)vc).CommitAllowingStateLoss();
                        });
                    }
                }
            }

            // A playlist plays from a tapped row only when that row is the first one or the
            // premium manager allows any song; a podcast plays from any row.
            if ((musiclist.GetType() == typeof(PlaylistPost) && position == 0) || (musiclist.GetType() == typeof(PlaylistPost) && premiumLogicManager.CanSelectAnySong(true)))
            {
                DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Music, ((PlaylistPost)musiclist).Playlist, position);
            }
            else if (musiclist.GetType() == typeof(PodcastPost))
            {
                DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Podcast, ((PodcastPost)musiclist).Playlist, position);
            }
        }

        /// <summary>
        /// Builds a new adapter over the current musiclist and attaches a new drag helper with
        /// moving turned off, so rows only move once Edit turns it on.
        /// </summary>
        private void UpdateListUI()
        {
            musicListAdapter = new MusicListAdapter(musiclist, colorService, musicListView.RecyclerView, ((AudioPlayerRegistrationManager)servicesManager).AudioPlayer(), this.Context, this.userDialog, this.networkChecker, this.localizeService);
            musicListView.RecyclerView.SetAdapter(musicListAdapter);

            musicListAdapter.ItemListClick += ItemListClick;

            this.callback = new SimpleItemTouchHelperMoveCallback(musicListAdapter, this.linearLayoutManager);
            ((SimpleItemTouchHelperMoveCallback)callback).IsMoveActive = false;
            this.itemTouchHelper = new ItemTouchHelper(callback);
            this.itemTouchHelper.AttachToRecyclerView(musicListView.RecyclerView);

            musicListAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns silently when no target fragment was set; otherwise it passes the result code
        /// with an empty Intent.
        /// </summary>
        private void SendResultBack(int resultCode, IList<PostBase> posts)
        {
            if (TargetFragment == null)
            {
                return;
            }

            var intent = new Intent();

            TargetFragment.OnActivityResult(TargetRequestCode, resultCode, intent);
        }

        /// <summary>
        /// Runs as the OK action of the Remove dialog. Being async void, any exception it throws is
        /// not seen by the dialog that called it.
        /// </summary>
        private async void RemoveAllItemsFromList()
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                musicListView.ProgressBar.Visibility = ViewStates.Visible; ;
            });

            // The local list is emptied before the server call, so it stays empty here even when
            // SortTracksInPlaylist returns false.
            this.musiclist.Posts = new List<PostBase>();

            var channelId = DroidApplication.CurrentChannel.Id;
            // Sending an empty order for the current channel clears the list on the server; on
            // success the adapter is rebuilt and put back in view mode.
            if (await musicManager.SortTracksInPlaylist(channelId, new List<string>()))
            {
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    UpdateListUI();

                    this.musicListAdapter.IsEditable = false;
                    ((SimpleItemTouchHelperMoveCallback)callback).IsMoveActive = false;
                });
            }

            // The progress bar is hidden whether the call succeeded or not.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                musicListView.ProgressBar.Visibility = ViewStates.Gone; ;
            });
        }

        private void OnRemoveEvent(object sender, EventArgs e)
        {
            var dialogs = Resolver.Resolve<IUserDialogs>();
            var localizer = Resolver.Resolve<ILocalize>();

            dialogs.AlertWithCancel(message: localizer.GetString("QuestionRemoveAllItemsFromList"),
                                                    title: string.Empty,
                                                    okstring: localizer.GetString("ButtonYes"),
                                                    cancelString: localizer.GetString("ButtonNo"),
                                                    okAction: RemoveAllItemsFromList);
        }

        /// <summary>
        /// Saves the reordered list: the adapter leaves edit mode at once, and the new order is
        /// sent only when the network is up.
        /// </summary>
        private async void OnDoneEvent(object sender, EventArgs e)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                musicListView.ProgressBar.Visibility = ViewStates.Visible; ;
                // Back is blocked while the save runs, so the screen cannot be left halfway
                // through.
                musicListView.backButton.Enabled = false;
            });

            this.musicListAdapter.IsEditable = false;

            if (networkChecker.IsNetworkAvailable())
            {
                List<string> musicIds = new List<string>();

                // The ids are gathered in the order of musiclist.Posts, which the drag callback
                // rearranges as rows move, so this order becomes the server's order.
                foreach (var track in musiclist.Posts)
                {
                    musicIds.Add(track.Id);
                }

                var channelId = DroidApplication.CurrentChannel.Id;

                if (await musicManager.SortTracksInPlaylist(channelId, musicIds))
                {
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        // Drag stays active if the server call fails, because IsMoveActive is
                        // reset only on success.
                        this.musicListAdapter.IsEditable = false;
                        ((SimpleItemTouchHelperMoveCallback)callback).IsMoveActive = false;

                        musicListAdapter.NotifyDataSetChanged();
                    });
                }
            }
            else
            {
                userDialog.Alert(localizeService.GetString("NoNetwork"));
            }


            // Runs in both branches, so the progress bar and the back button always come back.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                musicListView.ProgressBar.Visibility = ViewStates.Gone; ;
                musicListView.backButton.Enabled = true;
            });
        }

        private void OnEditEvent(object sender, EventArgs e)
        {
            // Editing is refused while the player is open, which keeps the rows stable during
            // playback.
            if (DroidApplication.viewPlayer.IsPlayerOpened())
            {
                userDialog.Alert(Resolver.Resolve<ILocalize>().GetString("ClosePlayerInOrderToEditMusicList"), string.Empty);
                return;
            }

            this.musicListAdapter.IsEditable = true;
            ((SimpleItemTouchHelperMoveCallback)callback).IsMoveActive = true;
            musicListAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Toggles offline storage: on downloads the playlist, off removes it. It casts to
        /// PlaylistPost, so it expects the switch to be used only on playlists.
        /// </summary>
        private async void OnSwitchEvent(object sender, bool e)
        {
            // The request is made when write permission is missing, but the check that decides
            // what follows is on read permission.
            if (ContextCompat.CheckSelfPermission(DroidApplication.currentActivity, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
            }

            if (ContextCompat.CheckSelfPermission(DroidApplication.currentActivity, Manifest.Permission.ReadExternalStorage) == Permission.Granted)
            {
                if (e)
                {
                    offlineManager.DownloadPlaylist((PlaylistPost)musiclist);
                }
                else
                {
                    offlineManager.RemovePlaylist((PlaylistPost)musiclist);
                }

                // Refreshes the rows so their offline state is shown again.
                musicListView.RecyclerView?.GetAdapter()?.NotifyDataSetChanged();
            }
            else
            {
                // Without permission the switch is turned back off, so it does not show a download
                // that never started.
                musicListView.offlineSwitch.Checked = false;
            }
        }

        private void OnBackEvent(object sender, EventArgs e)
        {
            SendResultBack(0, musiclist.Posts);
            DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
        }

        private void OnShareEvent(object sender, EventArgs e)
        {
            // parentId stays null when this list's Id matches the current channel's Id; otherwise
            // the current channel is passed as the parent.
            string playlistId = null;

            if (DroidApplication.CurrentChannel.Id != musiclist.Id)
            {
                playlistId = DroidApplication.CurrentChannel.Id;
            }

            if (musiclist.GetType() == typeof(PlaylistPost))
            {
                if (((Playlist)((PlaylistPost)this.musiclist).Playlist).tracks.Count > 0)
                {
                    // The channel image is used when there is one; otherwise the first track's
                    // image in XS format is used, so an empty list is never shared.
                    var channelImage = !string.IsNullOrWhiteSpace(DroidApplication.CurrentChannel.ImageUrl) ? DroidApplication.CurrentChannel.ImageUrl : ImageFormatService.ToSpecificFormat(((Playlist)((PlaylistPost)this.musiclist).Playlist).tracks[0].imagesUrl, ResolutionMusicType.XS);

                    this.shareService.ShareLink(parentId: playlistId, channelId: musiclist.Id, channelContentId: null, image: channelImage, nameToShare: ((Playlist)((PlaylistPost)this.musiclist).Playlist).name, directShare: true);
                }
            }
            else
            {
                // Non-playlist lists are shared only when they are podcasts with at least one
                // episode.
                if (musiclist.GetType() == typeof(PodcastPost) && ((Podcast)((PodcastPost)this.musiclist).Playlist).Episodes.Count > 0)
                {
                    var channelImage = !string.IsNullOrWhiteSpace(DroidApplication.CurrentChannel.ImageUrl) ? DroidApplication.CurrentChannel.ImageUrl : ImageFormatService.ToSpecificFormat(((Podcast)((PodcastPost)this.musiclist).Playlist).Episodes[0].imagesUrl, ResolutionMusicType.XS);

                    this.shareService.ShareLink(parentId: playlistId, channelId: musiclist.Id, channelContentId: null, image: channelImage, nameToShare: ((Podcast)((PodcastPost)this.musiclist).Playlist).name, directShare: true);
                }
            }
        }

        /// <summary>
        /// Adapter row tap; the row position goes straight to PlayMusicList.
        /// </summary>
        private void ItemListClick(object sender, int itemPosition)
        {
            this.PlayMusicList(itemPosition);
        }

        /// <summary>
        /// Covers both the view's button events and the handlers on the app-wide player, the
        /// adapter and the download manager.
        /// </summary>
        private void UnsubscribeAllEvents()
        {
            musicListView.OnShare -= OnShareEvent;
            musicListView.OnBack -= OnBackEvent;
            musicListView.OnSwitch -= OnSwitchEvent;
            musicListView.OnEdit -= OnEditEvent;
            musicListView.OnDone -= OnDoneEvent;
            musicListView.OnRemove -= OnRemoveEvent;
            DroidApplication.viewPlayer.OnDismiss -= DeselectAllItem;
            DroidApplication.viewPlayer.OnChangeTrack -= SelectItem;
            musicListAdapter.ItemListClick -= ItemListClick;
            // This class never adds OnNewDownload itself; in C#, removing a handler that was never
            // added has no effect.
            Resolver.Resolve<IDownloadManagerLogic>().OnTrackDownloaded -= musicListAdapter.OnNewDownload;
        }
        #endregion Private Method
    }
}
