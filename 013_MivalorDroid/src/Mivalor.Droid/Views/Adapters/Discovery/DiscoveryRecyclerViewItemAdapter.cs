/*
 * Feeds a horizontal discovery strip from one of three sources, channels, TuneMojis or tracks,
 * chosen by the constructor used; that constructor nulls the other two collections, and every
 * member branches on which one is set. OnCreateViewHolder sizes each cell from the screen width,
 * and OnBindViewHolder fills it. Every holder's click goes to RecyclerViewItemClick. A click opens
 * a channel timeline or a TuneMoji viewer fragment, or, for a track, fetches the track's channel
 * and then either starts the mini player or asks for access. Shared state on DroidApplication,
 * such as the current channel and the TuneMoji-open flag, is read and written along these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Models.Channels;
using Mivalor.Droid.Views.Discovery.ViewHolders;
using Mivalor.ViewControllers.TuneMojiViewer;
using XLabs.Ioc;
using Mivalor.ViewControllers.Timeline;
using Android.Content.Res;
using Android.Content;
using Bellalix.Utils.Tools;
using Bellalix.Models.Music;
using Bellalix.Models.Server.AudioAsset.Music;
using Mivalor.Logic.DataLogic;
using static Mivalor.Logic.Settings;
using Bellalix.Models.Server.TuneMojis;
using Mivalor.Logic.SessionLogic;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models;
using Mivalor.ViewControllers.PhoneNumber;
using Bellalix.Utils.AppMessage;

namespace Mivalor.Droid.Views.Adapters.Discovery
{
    public class DiscoveryRecyclerViewItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept after a TuneMoji is opened so OnCloseTunemoji can unsubscribe from the same viewer
        /// instance.
        /// </summary>
        private ITuneMojiViewerViewController tuneMojiViewerViewController;

        /// <summary>
        /// At most one of these three collections is non-null. ItemCount, creation, binding and
        /// clicks all test them in the order channels, TuneMojis, tracks.
        /// </summary>
        private IEnumerable<Channel> channelItemsElements;
        private IEnumerable<TuneMoji> tunemojiItemsElements;
        private IEnumerable<Track> tracksItemsElements;
        private RecyclerView recyclerView;

        /// <summary>
        /// Id for the one-track playlist built on each track click. It starts at 0 and is
        /// decremented after each use, so successive clicks get ids 0, -1, -2 and so on.
        /// </summary>
        private long temporaryTrackId;
        private IDataManager dataManager;
        private IUserDialogs userDialgos;

        /// <summary>
        /// Each constructor stores its own collection, nulls the other two and resolves the shared
        /// services through InitResolver.
        /// </summary>
        public DiscoveryRecyclerViewItemAdapter(IEnumerable<Channel> channelElements, RecyclerView recyclerView)
        {
            channelItemsElements = channelElements;
            tunemojiItemsElements = null;
            tracksItemsElements = null;
            this.recyclerView = recyclerView;

            InitResolver();
        }
        public DiscoveryRecyclerViewItemAdapter(IEnumerable<TuneMoji> tunemojiElements, RecyclerView recyclerView)
        {
            tunemojiItemsElements = tunemojiElements;
            channelItemsElements = null;
            tracksItemsElements = null;
            this.recyclerView = recyclerView;

            InitResolver();
        }
        public DiscoveryRecyclerViewItemAdapter(IEnumerable<Track> tracksElements, RecyclerView recyclerView)
        {
            tracksItemsElements = tracksElements;
            channelItemsElements = null;
            tunemojiItemsElements = null;
            this.recyclerView = recyclerView;

            InitResolver();
        }

        /// <summary>
        /// Counts whichever collection is set, and returns 0 when none is.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (channelItemsElements != null)
                {
                    return channelItemsElements.Count();
                }
                else if (tunemojiItemsElements != null)
                {
                    return tunemojiItemsElements.Count();
                }
                else if (tracksItemsElements != null)
                {
                    return tracksItemsElements.Count();
                }
                return 0;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;
            Context context = parent.Context;
            if (channelItemsElements != null)
            {
                View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.DiscoveryRecyclerViewItem, parent, false);
                // The width lets about 3.2 cells fit across the screen after four paddings. With
                // ScreenWidth 1080 and padding 20, (1080 - 80) / 3.2 = 312.5, which is cast down
                // to 312 pixels.
                int screen_padding = (int)DroidApplication.currentActivity.Resources.GetDimension(Resource.Dimension.DiscoveryItem_RootPadding);
                itemView.LayoutParameters.Width = (int)((Bellalix.Utils.Tools.App.ScreenWidth - 4 * screen_padding) / 3.2);

                // The holder's click event passes the item index to RecyclerViewItemClick, which
                // looks the item up again in the active collection.
                viewHolder = new DiscoveryRecyclerViewItemViewHolder(itemView, context);
                ((DiscoveryRecyclerViewItemViewHolder)viewHolder).onItemClicked += RecyclerViewItemClick;
            }
            else if (tunemojiItemsElements != null)
            {
                View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.DiscoveryRecyclerViewTunemojiItem, parent, false);
                int screen_padding = (int)DroidApplication.currentActivity.Resources.GetDimension(Resource.Dimension.DiscoveryItem_RootPadding);
                // TuneMoji cells are wider: three paddings and about 2.2 cells per screen. With
                // 1080 and 20 this gives (1080 - 60) / 2.2 ≈ 463.6, cast to 463.
                itemView.LayoutParameters.Width = (int)((Bellalix.Utils.Tools.App.ScreenWidth - 3 * screen_padding) / 2.2);
                viewHolder = new DiscoveryRecyclerViewItemViewHolder(itemView, context);
                ((DiscoveryRecyclerViewItemViewHolder)viewHolder).onItemClicked += RecyclerViewItemClick;
            }
            else if (tracksItemsElements != null)
            {
                View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.DiscoveryRecyclerViewItem, parent, false);
                int screen_padding = (int)DroidApplication.currentActivity.Resources.GetDimension(Resource.Dimension.DiscoveryItem_RootPadding);
                itemView.LayoutParameters.Width = (int)((Bellalix.Utils.Tools.App.ScreenWidth - 4 * screen_padding) / 3.2);
                viewHolder = new DiscoveryRecyclerViewItemViewHolder(itemView, context);
                ((DiscoveryRecyclerViewItemViewHolder)viewHolder).onItemClicked += RecyclerViewItemClick;
            }

            // Stays null when no collection is set, but ItemCount is 0 in that case, so
            // RecyclerView requests no holders.
            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Channels bind name, image and access state. TuneMojis bind only a medium-size image
            // with no title. Tracks bind their name and the first entry of imagesUrl, so a track
            // needs at least one image. TuneMojis and tracks pass 0 as state and false as the
            // block flag.
            if (channelItemsElements != null)
            {
                var sessionManager = Resolver.Resolve<ISessionManager>();
                // blockAccess is the negation of the premium manager's access check, while state
                // carries the plus/premium level that the holder displays.
                var blockAccess = !Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(channelItemsElements.ElementAt(position));
                var state = Resolver.Resolve<IPremiumManager>().CheckPlusPremiumAccessAll(channelItemsElements.ElementAt(position));

                ((DiscoveryRecyclerViewItemViewHolder)holder).InitItem(channelItemsElements.ElementAt(position).Name, channelItemsElements.ElementAt(position).ImageUrl, state, blockAccess);
            }
            else if (tunemojiItemsElements != null)
            {
                ((DiscoveryRecyclerViewItemViewHolder)holder).InitItem(string.Empty, tunemojiItemsElements.ElementAt(position).image.url.ToSpecificFormat(ResolutionType.Medium), 0, false);
            }
            else if (tracksItemsElements != null)
            {
                ((DiscoveryRecyclerViewItemViewHolder)holder).InitItem(tracksItemsElements.ElementAt(position).name, tracksItemsElements.ElementAt(position).imagesUrl[0].imageUrl.ToSpecificFormat(ResolutionType.Medium), 0, false);
            }
        }

        private void InitResolver()
        {
            userDialgos = Resolver.Resolve<IUserDialogs>();
            userDialgos = Resolver.Resolve<IUserDialogs>();
            dataManager = Resolver.Resolve<IDataManager>();
        }

        /// <summary>
        /// Being async void, this method does not return exceptions it fails to catch to any
        /// caller. The branches are tried in order: a channel list whose first item matches an
        /// enabled discovery filter, then TuneMojis when their flag is on, then tracks, then any
        /// other non-empty channel list.
        /// </summary>
        private async void RecyclerViewItemClick(int itemIndex)
        {
            if (IsChannelItemCompatibleWithSelectedFilterType())
            {
                // Runs on the UI thread. DroidApplication.id and CurrentChannel are set to the
                // tapped channel before the timeline fragment opens.
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    DroidApplication.id = channelItemsElements.ElementAt(itemIndex).Id;
                    var timelineViewController = Resolver.Resolve<ITimelineViewController>();
                    timelineViewController.Load(channelItemsElements.ElementAt(itemIndex));
                    DroidApplication.CurrentChannel = channelItemsElements.ElementAt(itemIndex);
                    DroidApplication.OpenFragmentTimeLine((Fragment)timelineViewController);
                });
            }
            else if (tunemojiItemsElements != null && DroidApplication.loadServerDiscoveryTunemojisFlag)
            {
                // tunemojiActive stops a second viewer from opening while one is shown. It is set
                // before the UI-thread work runs, so rapid taps open only one viewer, and
                // OnCloseTunemoji clears it.
                if (!DroidApplication.tunemojiActive)
                {
                    DroidApplication.tunemojiActive = true;
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        tuneMojiViewerViewController = Resolver.Resolve<ITuneMojiViewerViewController>();
                        // Subscribing here and unsubscribing in OnCloseTunemoji keeps one handler
                        // per opened viewer.
                        tuneMojiViewerViewController.OnClose += OnCloseTunemoji;
                        tuneMojiViewerViewController.LoadTuneMoji(tunemojiItemsElements.ElementAt(itemIndex));
                        DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                            .Add(Resource.Id.MainPageDroid, (Fragment)tuneMojiViewerViewController)
                            .AddToBackStack(null)
                            .CommitAllowingStateLoss();
                    });
                }
            }
            else if (tracksItemsElements != null)
            {
                // Wraps the tapped track in a one-track playlist whose id comes from
                // temporaryTrackId.
                var playlist = new Playlist();
                playlist.id = temporaryTrackId;
                temporaryTrackId--;
                ((List<Track>)playlist.tracks).Add(tracksItemsElements.ElementAt(itemIndex));
                // The progress bar covers the channel fetch, and finally hides it on both success
                // and failure. A failed fetch ends the click silently.
                DroidApplication.ShowProgressBarFullScreen();
                Channel channel;
                try
                {
                    channel = await dataManager.GetChannel(tracksItemsElements.ElementAt(itemIndex).ChannelId.ToString());
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    DroidApplication.HideProgressBarFullScreen();
                }

                // With access, the mini player starts the playlist at index 0 in Freeplay mode and
                // records the channel id. Without access, a user with a confirmed phone number
                // gets the ExclusiveContent alert, and any other user is sent to phone-number
                // entry.
                if (Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(channel))
                {
                    DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Freeplay, playlist, 0);
                    DroidApplication.viewPlayer.ActiveChannelId = channel.Id;
                }
                else
                {
                    if (Session.PhoneNumberConfirmed == true)
                    {
                        DroidApplication.currentActivity.RunOnUiThread(() =>
                        {
                            userDialgos.Alert(Resolver.Resolve<ILocalize>().GetString("ExclusiveContent"));
                        });
                    }
                    else
                    {
                        DroidApplication.currentActivity.RunOnUiThread(() =>
                        {
                            var viewController = Resolver.Resolve<IEnterPhoneNumberViewController>();
                            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().AddToBackStack(null).Add(Resource.Id.MainPageDroid, (Fragment)viewController).CommitAllowingStateLoss();
                        });
                    }
                }
            }
            else if (channelItemsElements != null && channelItemsElements.Any())
            {
                // Fallback for channel lists that match no discovery flag. The channel is fetched
                // first, then the timeline opens as in the first branch but without RunOnUiThread.
                var channel = await dataManager.GetChannel(channelItemsElements.ElementAt(itemIndex).Id);
                DroidApplication.id = channelItemsElements.ElementAt(itemIndex).Id;
                var timelineViewController = Resolver.Resolve<ITimelineViewController>();
                timelineViewController.Load(channelItemsElements.ElementAt(itemIndex));
                DroidApplication.CurrentChannel = channelItemsElements.ElementAt(itemIndex);
                DroidApplication.OpenFragmentTimeLine((Fragment)timelineViewController);
            }
        }

        /// <summary>
        /// Runs when the viewer closes: it lets a new TuneMoji open and detaches this handler from
        /// the closed viewer.
        /// </summary>
        void OnCloseTunemoji(object sender, EventArgs e)
        {
            DroidApplication.tunemojiActive = false;
            tuneMojiViewerViewController.OnClose -= OnCloseTunemoji;
        }


        /// <summary>
        /// Judges the whole list by its first channel's type. Returns true when that type is
        /// TuneTribe, Radio or Podcast and the matching discovery flag is on; returns false for a
        /// null or empty list and for any other combination.
        /// </summary>
        private bool IsChannelItemCompatibleWithSelectedFilterType()
        {
            bool ret = false;
            if (channelItemsElements != null && channelItemsElements.Count() > 0)
            {
                if (DroidApplication.loadServerDiscoverySocialFlag && channelItemsElements.First().Type == ChannelType.TuneTribe)
                {
                    ret = true;
                }
                else if (DroidApplication.loadServerDiscoveryRadioFlag && channelItemsElements.First().Type == ChannelType.Radio)
                {
                    ret = true;
                }
                else if (DroidApplication.loadServerDiscoveryPodcastFlag && channelItemsElements.First().Type == ChannelType.Podcast)
                {
                    ret = true;
                }
            }
            return ret;
        }
    }
}
