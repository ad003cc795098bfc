/*
 * Shows one flat list of search results: channels first, then tunemojis, then tracks. Each kind is
 * kept in its own list, and a flat position is mapped to a list by subtracting the counts of the
 * sections before it. A null entry at the end of the channel list is a loading spinner row, added
 * and removed by AddSpinnerAtEnd and RemoveSpinnerAtEnd while paging, and shown only while
 * canLoadMore is set. View holders report taps back through OnClick, which opens a channel
 * timeline or a tunemoji viewer, or plays a track after checking premium access.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Channels;
using Bellalix.Models.Music;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.Search.ViewHolders;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.ViewControllers.PhoneNumber;
using Mivalor.ViewControllers.Timeline;
using Mivalor.ViewControllers.TuneMojiViewer;
using XLabs.Ioc;
using static Mivalor.Logic.Settings;

namespace Mivalor.Droid.Adapters.Search
{
    public class SearchResultsRecyclerViewAdapter : RecyclerView.Adapter
    {
        #region Members
        /// <summary>
        /// View type codes returned by GetItemViewType. SpinnerItem marks a null slot in the
        /// channel list, not a separate list.
        /// </summary>
        const int ChannelItem = 0, TuneMojiItem = 1, TrackItem = 2, SpinnerItem = 3;
        readonly Context context;
        readonly RecyclerView recyclerView;
        readonly ChannelType channelType;
        readonly ILocalize localize;
        readonly List<Channel> channels;
        readonly List<TuneMoji> tuneMojis;
        readonly List<Track> tracks;
        /// <summary>
        /// Read only when a spinner row is bound, so changing it does not update a spinner row that
        /// is already shown.
        /// </summary>
        bool canLoadMore = true;
        /// <summary>
        /// Each played track gets a playlist id from this counter, which is decremented after each
        /// use (-1, -2, ...), so ids from one adapter stay negative and distinct.
        /// </summary>
        long temporaryTrackId = -1;
        #endregion

        #region Construction
        public SearchResultsRecyclerViewAdapter(Context context, IEnumerable<Channel> channels, RecyclerView recyclerView, ChannelType channelType, ILocalize localize)
            : this(context, channels, null, null, recyclerView, channelType, localize)
        {
        }

        public SearchResultsRecyclerViewAdapter(Context context, IEnumerable<TuneMoji> tuneMojis, RecyclerView recyclerView, ChannelType channelType, ILocalize localize)
            : this(context, null, tuneMojis, null, recyclerView, channelType, localize)
        {
        }

        public SearchResultsRecyclerViewAdapter(Context context, IEnumerable<Channel> channels, IEnumerable<Track> tracks, RecyclerView recyclerView, ChannelType channelType, ILocalize localize)
            : this(context, channels, null, tracks, recyclerView, channelType, localize)
        {
        }

        /// <summary>
        /// Null sources become empty lists so the counts and offsets below never see null. ToList
        /// copies each source, so AddChannels and the spinner methods change only the adapter's own
        /// list.
        /// </summary>
        SearchResultsRecyclerViewAdapter(Context context, IEnumerable<Channel> channels, IEnumerable<TuneMoji> tuneMojis, IEnumerable<Track> tracks, RecyclerView recyclerView, ChannelType channelType, ILocalize localize)
        {
            this.context = context;
            this.channels = channels?.ToList() ?? new List<Channel>();
            this.tuneMojis = tuneMojis?.ToList() ?? new List<TuneMoji>();
            this.tracks = tracks?.ToList() ?? new List<Track>();
            this.recyclerView = recyclerView;
            this.channelType = channelType;
            this.localize = localize;
        }
        #endregion

        #region Adapter
        /// <summary>
        /// Example layout: 3 channels, 2 tunemojis and 4 tracks give 9 rows, with channels at 0–2,
        /// tunemojis at 3–4 and tracks at 5–8. A spinner entry counts as a channel.
        /// </summary>
        public override int ItemCount => channels.Count + tuneMojis.Count + tracks.Count;

        /// <summary>
        /// Trace with the layout above: position 4 is not below 3 but is below 5, so it is
        /// TuneMojiItem; position 6 is TrackItem.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (position < channels.Count)
            {
                // Spinner rows can only appear inside the channel range, because that is where the
                // null entry is stored.
                return channels[position] == null ? SpinnerItem : ChannelItem;
            }
            return position < channels.Count + tuneMojis.Count ? TuneMojiItem : TrackItem;
        }

        /// <summary>
        /// Channel and track rows share the square result layout and holder. Only spinner and
        /// tunemoji rows get their own layouts.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.From(parent.Context);
            if (viewType == SpinnerItem)
            {
                return new EmptyViewHolder(inflater.Inflate(Resource.Layout.SearchEmptyEndItem, parent, false));
            }
            if (viewType == TuneMojiItem)
            {
                var tuneMojiView = inflater.Inflate(Resource.Layout.SearchTunemojiItem, parent, false);
                // OnClick is handed to the holders so they report the tapped position back for
                // dispatch.
                return new TuneMojiViewHolder(context, tuneMojiView, (ImageView)tuneMojiView.FindViewById(Resource.Id.imageView), OnClick);
            }
            var itemView = inflater.Inflate(Resource.Layout.SearchResultItem, parent, false);
            var premiumImage = (ImageView)itemView.FindViewById(Resource.Id.premiumChannelImage);
            var plusPremiumFrameLayout = (FrameLayout)itemView.FindViewById(Resource.Id.plus_premium_framelayout_id);
            // The plus-premium overlay is hidden in this list whenever the layout contains it.
            if (plusPremiumFrameLayout != null)
            {
                plusPremiumFrameLayout.Visibility = ViewStates.Gone;
            }
            return new SquareWithTextViewHolder(context, itemView, (ImageView)itemView.FindViewById(Resource.Id.imageView), (RelativeLayout)itemView.FindViewById(Resource.Id.relativeLayout),
                (TextView)itemView.FindViewById(Resource.Id.titleChannel), premiumImage, plusPremiumFrameLayout, (TextView)itemView.FindViewById(Resource.Id.plus_premium_textview_id), OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (GetItemViewType(position))
            {
                case SpinnerItem:
                    // A spinner row that has nothing more to load stays in the list but is hidden.
                    holder.ItemView.Visibility = canLoadMore ? ViewStates.Visible : ViewStates.Gone;
                    break;
                case TuneMojiItem:
                    ((TuneMojiViewHolder)holder).LoadImageUrl(tuneMojis[position - channels.Count].image?.url);
                    break;
                case ChannelItem:
                    var channel = channels[position];
                    var channelHolder = (SquareWithTextViewHolder)holder;
                    channelHolder.LoadImageUrl(channel.ImageUrl);
                    SetTitle(channelHolder, channel.Name);
                    // The lock image shows when the premium manager reports no access. The manager
                    // is resolved again on every bind.
                    channelHolder.premiumChannelImage.Visibility = Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(channel) ? ViewStates.Gone : ViewStates.Visible;
                    break;
                default:
                    // This branch handles TrackItem. The index subtracts both earlier sections,
                    // e.g. position 6 with 3 channels and 2 tunemojis reads tracks[1].
                    var track = tracks[position - channels.Count - tuneMojis.Count];
                    var trackHolder = (SquareWithTextViewHolder)holder;
                    // Uses the track's first image url, or null when its image list is empty.
                    trackHolder.LoadImageUrl(track.imagesUrl.FirstOrDefault()?.imageUrl);
                    SetTitle(trackHolder, track.name);
                    // Track rows never show the lock. Access for tracks is checked when one is
                    // played.
                    trackHolder.premiumChannelImage.Visibility = ViewStates.Gone;
                    break;
            }
        }

        public override long GetItemId(int position)
        {
            // The id is the position itself, so an item's id changes when rows are inserted or
            // removed before it.
            return position;
        }
        #endregion

        #region Paging
        /// <summary>
        /// Takes effect the next time a spinner row is bound.
        /// </summary>
        public void SetBoolLoadMore(bool loadMore)
        {
            canLoadMore = loadMore;
        }

        /// <summary>
        /// Channels come before the other sections, so the inserted rows start at the old channel
        /// count. The new channels go after whatever entry is currently last, including a spinner
        /// entry.
        /// </summary>
        public void AddChannels(IList<Channel> newChannels)
        {
            var position = channels.Count;
            channels.AddRange(newChannels);
            NotifyItemRangeInserted(position, newChannels.Count);
        }

        public void AddSpinnerAtEnd()
        {
            // Adds a spinner only when the channel list is non-empty and doesn't already end in
            // one, so there is never more than one.
            if (channels.Count > 0 && channels[channels.Count - 1] != null)
            {
                channels.Add(null);
                NotifyItemInserted(channels.Count - 1);
            }
        }

        public void RemoveSpinnerAtEnd()
        {
            if (channels.Count > 0 && channels[channels.Count - 1] == null)
            {
                channels.RemoveAt(channels.Count - 1);
                // After the removal, Count equals the index the spinner had, so that is the
                // position reported as removed.
                NotifyItemRemoved(channels.Count);
            }
        }
        #endregion

        #region Actions
        void SetTitle(SquareWithTextViewHolder holder, string title)
        {
            // Lowercasing first lets ToTitleCase change all-caps words, which it otherwise leaves
            // as they are: "HELLO WORLD" becomes "Hello World". A null title shows as empty.
            holder.textView.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase((title ?? string.Empty).ToLower());
            holder.textView.SetTypeface(Fonts.Get(FontType.Subtitle), TypefaceStyle.Normal);
        }

        void OnClick(int position)
        {
            // Out-of-range positions are ignored, so a position that is stale after the list
            // changed does nothing.
            if (position < 0 || position >= ItemCount)
            {
                return;
            }
            // Spinner rows have no case, so tapping one does nothing.
            switch (GetItemViewType(position))
            {
                case ChannelItem:
                    OpenChannel(channels[position]);
                    break;
                case TuneMojiItem:
                    OpenTuneMoji(tuneMojis[position - channels.Count]);
                    break;
                case TrackItem:
                    PlayTrack(tracks[position - channels.Count - tuneMojis.Count]);
                    break;
            }
        }

        void OpenChannel(Channel channel)
        {
            // Sets the app-wide channel id and current channel, and loads the timeline controller
            // with the channel before its fragment is shown.
            DroidApplication.id = channel.Id;
            var timelineViewController = Resolver.Resolve<ITimelineViewController>();
            timelineViewController.Load(channel);
            DroidApplication.CurrentChannel = channel;
            DroidApplication.OpenFragmentTimeLine((Fragment)timelineViewController);
        }

        void OpenTuneMoji(TuneMoji tuneMoji)
        {
            // The shared flag stops a second viewer from being stacked. The OnClose handler below
            // clears it.
            if (DroidApplication.tunemojiActive)
            {
                return;
            }
            DroidApplication.tunemojiActive = true;
            var tuneMojiViewerViewController = Resolver.Resolve<ITuneMojiViewerViewController>();
            tuneMojiViewerViewController.OnClose += (sender, e) => DroidApplication.tunemojiActive = false;
            tuneMojiViewerViewController.LoadTuneMoji(tuneMoji);
            // Adds the viewer over the main page container and puts it on the back stack.
            // CommitAllowingStateLoss lets the commit go through even after the activity state has
            // been saved.
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                            .Add(Resource.Id.MainPageDroid, (Fragment)tuneMojiViewerViewController)
                            .AddToBackStack(null)
                            .CommitAllowingStateLoss();
        }

        /// <summary>
        /// Wraps the track in a one-track playlist with a temporary id, then fetches the track's
        /// channel behind a full-screen progress bar to decide whether it may play.
        /// </summary>
        async void PlayTrack(Track track)
        {
            var playlist = new Playlist { id = temporaryTrackId-- };
            playlist.tracks.Add(track);
            DroidApplication.ShowProgressBarFullScreen();
            var channel = await Resolver.Resolve<IDataManager>().GetChannel(track.ChannelId.ToString());
            DroidApplication.HideProgressBarFullScreen();
            // The channel check and its UI follow-up run on the UI thread of the current activity.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                // With access, the mini player starts the one-track playlist at index 0 and
                // records the channel as active. A user with a confirmed phone number but no
                // access gets an exclusive-content alert. Anyone else is sent to the phone number
                // screen.
                if (Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(channel))
                {
                    DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Freeplay, playlist, 0);
                    DroidApplication.viewPlayer.ActiveChannelId = channel.Id;
                }
                else if (Session?.PhoneNumberConfirmed == true)
                {
                    Resolver.Resolve<IUserDialogs>().Alert(localize.GetString("ExclusiveContent"));
                }
                else
                {
                    var enterPhoneNumberViewController = Resolver.Resolve<IEnterPhoneNumberViewController>();
                    DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                    .AddToBackStack(null)
                                    .Add(Resource.Id.MainPageDroid, (Fragment)enterPhoneNumberViewController)
                                    .CommitAllowingStateLoss();
                }
            });
        }
        #endregion
    }
}
