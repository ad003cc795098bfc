/*
 * Shows a list of channels as tiles with an image, a title-cased name and a premium marker, and
 * opens a channel's timeline when a tile is tapped. OnCreateViewHolder inflates the tile, finds
 * its views, hides the premium markers and hands OnClick to the holder. OnBindViewHolder fills a
 * tile for a position from channelResults, and OnClick later uses the position the holder reports
 * to pick the same channel. Access to each bound channel is checked through the resolved
 * IPremiumManager.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Services.Player;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.Discovery;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.ViewControllers.Timeline;
using Mivalor.ViewControllers.TuneMojiViewer;
using XLabs.Ioc;
using XLabs.Platform.Services;
using Mivalor.Droid.Views.Search.ViewHolders;
using Mivalor.Logic.SessionLogic;
using System.Globalization;

namespace Mivalor.Droid.Views.Adapters.ChannelList
{
    public class ChannelListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// May be null, which ItemCount treats as an empty list; items are read by index, so the
        /// sequence must keep its order between binding and clicks.
        /// </summary>
        IEnumerable<Channel> channelResults;
        IDataManager dataManager;
        ISessionManager sessionManager;

        public ChannelListAdapter(IDataManager dataManager, IEnumerable<Channel> channelResults)
        {
            this.dataManager = dataManager;
            this.channelResults = channelResults;
        }

        public override int ItemCount => channelResults == null ? 0 : channelResults.Count();

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.SearchResultItem, parent, false);
            var imageView = view.FindViewById<ImageView>(Resource.Id.imageView);
            var relativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);
            var premiumImageView = view.FindViewById<ImageView>(Resource.Id.premiumChannelImage);
            var textView = view.FindViewById<TextView>(Resource.Id.titleChannel);
            var plus_premium_framelayout_id = view.FindViewById<FrameLayout>(Resource.Id.plus_premium_framelayout_id);
            var plus_premium_textview_id = view.FindViewById<TextView>(Resource.Id.plus_premium_textview_id);
            // Both markers start hidden, the premium image keeping its space as Invisible; the
            // null checks let a layout without these views still be used here.
            if (premiumImageView != null) premiumImageView.Visibility = ViewStates.Invisible;
            if (plus_premium_framelayout_id != null) plus_premium_framelayout_id.Visibility = ViewStates.Gone;

            return new SquareWithTextViewHolder(context, view, imageView, relativeLayout, textView, premiumImageView, plus_premium_framelayout_id, plus_premium_textview_id, OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Null entries are skipped and their tile is not filled.
            if (channelResults.ElementAt(position) != null)
            {
                var viewHolder = holder as SquareWithTextViewHolder;
                if (viewHolder != null)
                {
                    if (channelResults.ElementAt(position).ImageUrl != null)
                    {
                        viewHolder.LoadImageUrl(channelResults.ElementAt(position).ImageUrl);
                    }
                    TypefaceStyle fontStyle = TypefaceStyle.Normal;
                    // Lower-casing first matters because ToTitleCase leaves all-capital words as
                    // they are: for example "ROCK BRASIL" becomes "rock brasil" and then "Rock
                    // Brasil" under the current culture.
                    viewHolder.textView.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(channelResults.ElementAt(position).Name.ToLower());
                    viewHolder.textView.SetTypeface(Fonts.Get(FontType.MivalorLight), fontStyle);

                    sessionManager = Resolver.Resolve<ISessionManager>();
                    var premiumManager = Resolver.Resolve<IPremiumManager>();
                    var accessChannel = premiumManager.CheckIfIHaveAccess(channelResults.ElementAt(position));

                    // Both branches set the visibility because holders are reused, so a marker
                    // shown for a channel without access must be cleared when the holder is bound
                    // to one with access.
                    if (!accessChannel)
                    {
                        viewHolder.premiumChannelImage.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        viewHolder.premiumChannelImage.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        void OnClick(int position)
        {
            // The id and channel are stored in DroidApplication, and the timeline is loaded with
            // the channel before its fragment is opened.
            DroidApplication.id = channelResults.ElementAt(position).Id;
            var timelineFragment = Resolver.Resolve<ITimelineViewController>();
            timelineFragment.Load(channelResults.ElementAt(position));
            DroidApplication.CurrentChannel = channelResults.ElementAt(position);
            DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)timelineFragment);
        }
    }
}
