/*
 * Media and carousel parts of the timeline adapter. YouTube posts reuse the video-post binding
 * with their own frame hidden, and ShowMiniPlayerView starts playback from the timeline's posts.
 * Two Java listeners connect the carousel layout manager to item clicks and to the post counter
 * and network icons. Playback uses the first playlist post that has tracks; if there is none, the
 * first audio post goes to the full-post loader instead. Without premium access for the current
 * channel, the user gets a tier alert or the phone number screen.
 */
using System;
using System.Linq;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Music;
using Bellalix.Models.Views;
using Mivalor.Droid.CustomControls.CustomRecyclerView;
using Mivalor.Droid.Views.Adapters.General;
using Mivalor.Droid.Views.TimelineView.ViewHolders;
using Mivalor.ViewControllers.PhoneNumber;
using XLabs.Ioc;
using static Mivalor.Logic.Settings;

namespace Mivalor.Droid.Adapters.TimelineView
{
    public partial class TimeLineAdapter
    {
        /// <summary>
        /// Binds the post as an ordinary video post, then hides the YouTube frame when the holder
        /// has one.
        /// </summary>
        void SetDataYoutubeVideoPost(TimeLineViewHolder viewHolder, PostBase myPost)
        {
            SetDataVideoPost(viewHolder, myPost);
            if (viewHolder.YoutubeFrameLayout != null)
            {
                viewHolder.YoutubeFrameLayout.Visibility = ViewStates.Gone;
            }
        }

        void ShowMiniPlayerView()
        {
            // A null posts list yields null here, which falls through to the audio-post path.
            var playlistPost = posts?.OfType<PlaylistPost>().FirstOrDefault(p => p.Playlist != null && p.Playlist.Count() > 0);
            if (playlistPost == null)
            {
                var radioPost = posts?.OfType<AudioPost>().FirstOrDefault();
                if (radioPost != null)
                {
                    Resolver.Resolve<IFullPostLoader>().LoadFullPost(radioPost);
                }
                return;
            }
            // Access is checked against the app-wide current channel, not against the post itself.
            if (!Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(DroidApplication.CurrentChannel))
            {
                if (Session?.PhoneNumberConfirmed == true)
                {
                    userDialogs.Alert(localizeServices.GetString("DifferentTier"), null, null);
                }
                else
                {
                    var enterPhoneNumberViewController = Resolver.Resolve<IEnterPhoneNumberViewController>();
                    DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                    .AddToBackStack(null)
                                    .Add(Resource.Id.MainPageDroid, (Fragment)enterPhoneNumberViewController)
                                    .CommitAllowingStateLoss();
                }
                return;
            }
            // Random.Next(n) returns 0 to n-1, so with 5 tracks and randomPlay set, playback
            // starts at index 0–4. Otherwise it starts at the first track.
            var position = randomPlay ? new Random().Next(playlistPost.Playlist.Count()) : 0;
            DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.Playlist, playlistPost.Playlist, position);
            // The active channel id comes from the app-wide id that OpenChannel sets.
            DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so the binding can pass it to the Java carousel as a
        /// listener.
        /// </summary>
        class MyOnCenterItemClickListener : Java.Lang.Object, DefaultChildSelectionListener.OnCenterItemClickListener
        {
            private readonly MultinetworkAdapter adapter;

            public MyOnCenterItemClickListener(MultinetworkAdapter adapter)
            {
                this.adapter = adapter;
            }

            public void OnCenterItemClicked(RecyclerView recyclerView, CarouselLayoutManager carouselLayoutManager, View view)
            {
                var position = recyclerView.GetChildAdapterPosition(view);
                // GetChildAdapterPosition returns -1 when the view has no adapter position, and
                // such clicks are dropped.
                if (position >= 0)
                {
                    adapter.OnItemClick(position);
                }
            }
        }

        class MyOnCenterItemSelectionListener : Java.Lang.Object, CarouselLayoutManager.OnCenterItemSelectionListener
        {
            private readonly TimeLineViewHolder viewHolder;
            private readonly MultiNetworkPostBase post;

            public MyOnCenterItemSelectionListener(TimeLineViewHolder viewHolder, MultiNetworkPostBase post)
            {
                this.viewHolder = viewHolder;
                this.post = post;
            }

            public void OnCenterItemChanged(int adapterPosition)
            {
                // Positions outside the inner post list are ignored, so Posts is never indexed out
                // of range.
                if (adapterPosition < 0 || adapterPosition >= post.Posts.Count)
                {
                    return;
                }
                post.CurrentPostPosition = adapterPosition;
                // The counter is 1-based: adapter position 0 of 3 posts shows "1/3".
                viewHolder.IdNumberTextview.Text = (adapterPosition + 1) + "/" + post.Posts.Count;
                // Only MultiNetworkPost updates the icons. Exactly one icon is selected, the one
                // matching the centred post's network, or none if the network is not one of these
                // five.
                if (post is MultiNetworkPost)
                {
                    var socialNetworkType = post.Posts[adapterPosition].SocialNetworkType;
                    viewHolder.FacebookIcon.Selected = socialNetworkType == SocialNetworkType.Facebook;
                    viewHolder.InstagramIcon.Selected = socialNetworkType == SocialNetworkType.Instagram;
                    viewHolder.MivalorIcon.Selected = socialNetworkType == SocialNetworkType.Mivalor;
                    viewHolder.TwitterIcon.Selected = socialNetworkType == SocialNetworkType.Twitter;
                    viewHolder.YoutubeIcon.Selected = socialNetworkType == SocialNetworkType.Youtube;
                }
            }
        }
    }
}
