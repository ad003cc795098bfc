/*
 * Lists music channels below a title row. Adapter position 0 is the title, and each position p > 0
 * shows channelResults[p - 1], so ItemCount is the list length plus one. A null entry in the list
 * is a spinner placeholder and is drawn with the empty end layout. GetItemViewType returns the
 * position itself, which lets OnCreateViewHolder choose a layout from the view type alone. Callers
 * grow the list with AddChannels and toggle the placeholder with AddSpinnerAtEnd and
 * RemoveSpinnerAtEnd; tapping a channel opens its timeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Content;
using Bellalix.Models.Channels;
using Android.Graphics;
using XLabs.Ioc;
using Mivalor.Droid.Views.Discovery.ViewHolders;
using Mivalor.Droid.Views.Search.ViewHolders;
using Mivalor.Droid;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Music;
using Bellalix.Models.Server.AudioAsset.Music;
using Android.Support.V4.App;
using static Mivalor.Logic.Settings;
using Mivalor.ViewControllers.Timeline;
using Bellalix.Utils.Tools;
using Mivalor.Factory;
using Mivalor.Droid.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.SessionLogic;

namespace Mivalor.Droid.Views.Adapters.Discovery
{
    public class MusicReciclerViewAdapter : RecyclerView.Adapter
    {
        private IDataManager dataManager;
        Context context;
        IEnumerable<Channel> channelResults;
        RecyclerView recyclerView;
        private ChannelType channelType;
        ILocalize localize;
        ISessionManager sessionManager;
        /// <summary>
        /// These hold the badge views found in the most recently inflated channel cell, and
        /// SetPremiumCell writes to them.
        /// </summary>
        private FrameLayout plusPremiumFrameLayout;
        private TextView plusPremiumTextView;
        /// <summary>
        /// Together with a list longer than 15 entries, this decides whether the end item is shown.
        /// SetBoolLoadMore changes it for later binds.
        /// </summary>
        private bool canLoadMore = true;

        public MusicReciclerViewAdapter(Context context, IEnumerable<Channel> channelResults, RecyclerView recyclerView, ChannelType channelType, ILocalize localize)
        {
            this.context = context;
            this.channelResults = channelResults;
            this.recyclerView = recyclerView;
            dataManager = Resolver.Resolve<IDataManager>();
            this.channelType = channelType;
            this.localize = localize;
        }

        public void SetBoolLoadMore(bool loadMore)
        {
            canLoadMore = loadMore;
        }

        public override int ItemCount
        {
            // The extra slot is the title row at position 0.
            get{ return channelResults.Count() + 1;}
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SetChannelViewHolder(holder, position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            View itemView;
            // viewType equals the adapter position, so this repeats the mapping used in binding.
            // Position 0 gets the title layout, a non-null channel gets a square cell, and a null
            // placeholder falls through to the end item.
            if (ItemCount > viewType)
            {
                if (viewType == 0 || channelResults.ElementAt(viewType - 1) != null)
                {
                    if (viewType == 0)
                    {
                        itemView = LayoutInflater.From(context).Inflate(Resource.Layout.DiscoveryMusicTitleItem, parent, false);
                        return new DiscoveryMusicTitleViewHolder(context, itemView);
                    }
                    itemView = LayoutInflater.From(context).Inflate(Resource.Layout.SearchResultItem, parent, false);

                    var image = (ImageView)itemView.FindViewById(Resource.Id.imageView);
                    var relative = (RelativeLayout)itemView.FindViewById(Resource.Id.relativeLayout);
                    var premiumImage = (ImageView)itemView.FindViewById(Resource.Id.premiumChannelImage);
                    var title = (TextView)itemView.FindViewById(Resource.Id.titleChannel);
                    plusPremiumFrameLayout = (FrameLayout)itemView.FindViewById(Resource.Id.plus_premium_framelayout_id);
                    plusPremiumTextView = (TextView)itemView.FindViewById(Resource.Id.plus_premium_textview_id);

                    // Badges start hidden. Binding shows the plus/premium frame only for Plus or
                    // Premium channels.
                    if (premiumImage != null)
                    {
                        premiumImage.Visibility = ViewStates.Gone;
                    }
                    if (plusPremiumFrameLayout != null)
                    {
                        plusPremiumFrameLayout.Visibility = ViewStates.Gone;
                    }

                    // The click callback receives the adapter position, which OnClick shifts by
                    // one to skip the title row.
                    return new SquareWithTextViewHolder(context, itemView, image, relative, title, premiumImage, plusPremiumFrameLayout, plusPremiumTextView,
                        (position) => this.OnClick(position));
                }
            }
            itemView = LayoutInflater.From(context).Inflate(Resource.Layout.SearchEmptyEndItem, parent, false);
            return new EmptyViewHolder(itemView);
        }
        /// <summary>
        /// Ids and view types are the position itself, so every row has its own view type.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int GetItemViewType(int position)
        {
            return position;
        }
        /// <summary>
        /// channelResults must be a List&lt;Channel&gt; for the cast below. oldCount - 1 is the
        /// current list length, so new channels are appended. Example: 3 channels give ItemCount 4;
        /// adding 2 places them at list indices 3 and 4, which are adapter positions 4 and 5, the
        /// range the loop notifies.
        /// </summary>
        public void AddChannels(IList<Channel> newChannels)
        {
            var oldCount = ItemCount;
            var newCount = oldCount + newChannels.Count;
            ((List<Channel>)channelResults).InsertRange(oldCount - 1, newChannels);

            for (int i = oldCount; i < newCount; i++)
            {
                NotifyItemInserted(i);
            }
        }
        /// <summary>
        /// Appends one null placeholder, which is drawn as the end item. Does nothing on an empty
        /// list or when the last entry is already null.
        /// </summary>
        public void AddSpinnerAtEnd()
        {
            if (channelResults.Count() > 0)
            {
                if (channelResults.ElementAt(channelResults.Count() - 1) != null)
                {
                    ((List<Channel>)channelResults).Add(null);
                    NotifyItemInserted(channelResults.Count() - 1);
                }
            }
        }
        /// <summary>
        /// Removes a trailing null placeholder if there is one. A null list makes the ?. comparison
        /// false, so nothing happens.
        /// </summary>
        public void RemoveSpinnerAtEnd()
        {
            if (channelResults?.Count() > 0)
            {
                var index = channelResults.Count() - 1;
                if (channelResults.ElementAt(index) == null)
                {
                    ((List<Channel>)channelResults).RemoveAt(index);
                    NotifyItemRangeChanged(index, ItemCount);
                }
            }
        }

        /// <summary>
        /// position - 1 skips the title row, so position 1 opens the first channel.
        /// </summary>
        private void OnClick(int position)
        {
            DroidApplication.id = channelResults.ElementAt(position-1).Id;
            var timelineViewController = Resolver.Resolve<ITimelineViewController>();
            timelineViewController.Load(channelResults.ElementAt(position-1));
            DroidApplication.CurrentChannel = channelResults.ElementAt(position - 1);
            DroidApplication.OpenFragmentTimeLine((Fragment)timelineViewController);
        }

        private void SetChannelViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Uses the same mapping as OnCreateViewHolder. The title row gets the localized
            // DiscoveryMusicSelection text; channel rows get an image, a title-cased name and a
            // badge.
            if (ItemCount > position)
            {
                if (position == 0 || channelResults.ElementAt(position - 1) != null)
                {
                    TypefaceStyle style = TypefaceStyle.Normal;

                    if (position == 0)
                    {
                        var titleHolder = holder as DiscoveryMusicTitleViewHolder;

                        if (titleHolder != null)
                        {
                            titleHolder.SetTitle(localize.GetString("DiscoveryMusicSelection"));
                        }
                    }
                    else
                    {
                        var genericHolder = holder as SquareWithTextViewHolder;
                        if (genericHolder != null)
                        {
                            if (channelResults.ElementAt(position - 1).ImageUrl != null)
                            {
                                genericHolder.LoadImageUrl(channelResults.ElementAt(position - 1).ImageUrl);
                            }
                            // The name is lowered before title-casing, so "NEW HITS" shows as "New
                            // Hits".
                            genericHolder.textView.Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(channelResults.ElementAt(position - 1).Name.ToLower());
                            genericHolder.textView.SetTypeface(Fonts.Get(FontType.Subtitle), style);
                            sessionManager = Resolver.Resolve<ISessionManager>();
                            genericHolder.premiumChannelImage.Visibility = ViewStates.Gone;

                            var state = Resolver.Resolve<IPremiumManager>().CheckPlusPremiumAccessAll(channelResults.ElementAt(position - 1));
                            // The badge update goes through SetPremiumCell to the stored badge
                            // fields, not to views taken from this holder.
                            SetPlusPremiumCell(state);

                        }
                    }
                    return;
                }
            }
            // Reached only for the null placeholder row. It is visible when the list has more than
            // 15 entries, placeholder included, and loading more is allowed; otherwise it is
            // hidden.
            if (channelResults.Count() > 15 && canLoadMore)
            {
                (holder as EmptyViewHolder).ItemView.Visibility = ViewStates.Visible;
            }
            else
            {
                (holder as EmptyViewHolder).ItemView.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Plus shows the badge with "PLUS" and Premium with "PREMIUM". Any other value leaves the
        /// badge unchanged.
        /// </summary>
        private void SetPlusPremiumCell(MusicAccessTypeId musicAccessTypeId)
        {
            switch (musicAccessTypeId)
            {
                case MusicAccessTypeId.Plus:
                    SetPremiumCell(false);
                    break;

                case MusicAccessTypeId.Premium:
                    SetPremiumCell(true);
                    break;
            }
        }
        private void SetPremiumCell(bool isPremium)
        {
            // Does nothing if the inflated layout lacked either badge view.
            if (plusPremiumFrameLayout != null && plusPremiumTextView != null)
            {
                plusPremiumFrameLayout.Visibility = ViewStates.Visible;

                if (isPremium)
                {
                    plusPremiumTextView.Text = "PREMIUM";
                }
                else
                {
                    plusPremiumTextView.Text = "PLUS";
                }
            }
        }
    }
}
