/*
 * Shows favorite channels as square tiles in a RecyclerView, lets the user reorder them by
 * dragging, and opens a channel's timeline when a tile is tapped. A pointer-down on a tile image
 * hands that tile's holder to the drag-start listener. Each step of the drag comes back through
 * OnItemMove, which animates the move and records the drag's first source index and latest target
 * index. ReorderItemsServer must run after the drag ends: it sends that one from/to pair to the
 * update manager, reloads the list from the data manager's favorites and resets the tracking.
 * While SetPositionSelectedOnDrag holds an index, binding dims every tile except that one.
 */
namespace Mivalor.Droid.Views.Adapters.Favorites
{
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Support.V4.View;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Bellalix.Channels.Logic.ChannelLogic.Managers;
    using Bellalix.Models.Channels;
    using Mivalor.Droid.Factory;
    using Mivalor.Droid.CustomControls.Helpers;
    using Mivalor.Droid.ViewControllers.MyChannels;
    using Mivalor.Factory;
    using Mivalor.Logic;
    using Mivalor.Logic.DataLogic;
    using Mivalor.Logic.DataLogic.ChannelLogic;
    using Mivalor.Logic.SessionLogic;
    using Mivalor.ViewControllers;
    using Mivalor.ViewControllers.Timeline;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Mivalor.Droid.Views.Search.ViewHolders;
    using Mivalor.Logic.Factories;

    /// <summary>
    /// My favorites adapter.
    /// </summary>
    public class MyFavoritesAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter, Android.Views.View.IOnTouchListener
    {
        /// <summary>
        /// Receives the holder whose image got the pointer-down in OnTouch, so the item touch
        /// helper can start dragging that tile.
        /// </summary>
        IOnStartDragListener mDragStartListener;
        Context context;
        RecyclerView recyclerView;
        /// <summary>
        /// Positions from RecyclerView index straight into this sequence with ElementAt;
        /// OnItemDismiss casts it to IList&lt;Channel&gt;, so removal needs a list instance here.
        /// </summary>
        IEnumerable<Channel> myChannels;
        readonly IUpdateManager updateManager;
        readonly IDataManager dataManager;
        /// <summary>
        /// -1 means no drag is in progress; any other value is the dragged position, and binding
        /// then dims every other tile.
        /// </summary>
        int positionToNotDraw = -1;
        /// <summary>
        /// True until the first Swap of a drag stores its starting index; ReorderItemsServer sets
        /// it back to true.
        /// </summary>
        bool isFirstTime = true;
        /// <summary>
        /// Start index of the current drag. Dragging from 2 through 3 to 4 leaves 2 here and 4 in
        /// lastItemMovedPosition, and only that pair is sent.
        /// </summary>
        int firstItemMovedPosition;
        int lastItemMovedPosition;
        ISessionManager sessionManager;
        FrameLayout plusPremiumFrameLayout;
        TextView plusPremiumTextView;

        public MyFavoritesAdapter(Context context, IOnStartDragListener dragStartListener, RecyclerView recyclerView, IList<Channel> myChannels)
        {
            this.context = context;
            this.mDragStartListener = dragStartListener;
            this.recyclerView = recyclerView;
            this.myChannels = myChannels;
            this.updateManager = XLabs.Ioc.Resolver.Resolve<IUpdateManager>();
            this.dataManager = XLabs.Ioc.Resolver.Resolve<IDataManager>();
        }

        public void SetChannel(IEnumerable<Channel> myChannels)
        {
            this.myChannels = myChannels;
        }

        /// <summary>
        /// Count() is LINQ, so on a sequence that is not a collection it enumerates every element
        /// on each call.
        /// </summary>
        public override int ItemCount => this.myChannels.Count();

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as SquareWithTextViewHolder;
            if (viewHolder != null)
            {
                // With no URL, no image load is started for this holder.
                if (myChannels.ElementAt(position).ImageUrl != null)
                    viewHolder.LoadImageUrl(myChannels.ElementAt(position).ImageUrl);

                viewHolder.imageView.SetOnTouchListener(this);

                TypefaceStyle titleStyle = TypefaceStyle.Normal;
                // Lowercasing first matters because ToTitleCase leaves all-uppercase words
                // unchanged; "ROCK HITS" becomes "rock hits" and then "Rock Hits".
                viewHolder.textView.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(myChannels.ElementAt(position).Name.ToLower());
                viewHolder.textView.SetTypeface(Fonts.Get(FontType.Regular), titleStyle);

                this.sessionManager = XLabs.Ioc.Resolver.Resolve<ISessionManager>();

                // Holders are recycled, so both badges are hidden first; SetPlusPremiumCell shows
                // the frame again only for Plus or Premium access.
                viewHolder.premiumChannelImage.Visibility = ViewStates.Gone;
                viewHolder.plusPremiumFrameLayout.Visibility = ViewStates.Gone;
                var musicAccessTypeId = XLabs.Ioc.Resolver.Resolve<IPremiumManager>().CheckPlusPremiumAccessAll(myChannels.ElementAt(position));

                // During a drag, every tile except the dragged one gets a white background at 0.8
                // alpha. The dragged tile keeps its current background. With no drag active, the
                // background is transparent.
                if (this.positionToNotDraw != -1 && this.positionToNotDraw != position)
                {
                    viewHolder.relativeLayout.SetBackgroundColor(Color.White);
                    viewHolder.relativeLayout.Alpha = 0.8f;
                }
                else if (this.positionToNotDraw == -1)
                {
                    viewHolder.relativeLayout.SetBackgroundColor(Android.Graphics.Color.Transparent);
                }

                SetPlusPremiumCell(musicAccessTypeId, viewHolder);
            }
        }

        /// <summary>
        /// Each holder gets its own badge views. The plusPremium fields keep only the views from
        /// the most recent inflation, and binding uses the holder's references.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;

            var view = LayoutInflater.From(context).Inflate(Resource.Layout.SearchResultItem, parent, false);

            var imageView = (ImageView)view.FindViewById(Resource.Id.imageView);
            var relativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayout);
            var premiumChannelImage = (ImageView)view.FindViewById(Resource.Id.premiumChannelImage);
            var titleChannel = (TextView)view.FindViewById(Resource.Id.titleChannel);

            this.plusPremiumFrameLayout = (FrameLayout)view.FindViewById(Resource.Id.plus_premium_framelayout_id);
            this.plusPremiumTextView = (TextView)view.FindViewById(Resource.Id.plus_premium_textview_id);

            if (premiumChannelImage != null)
                premiumChannelImage.Visibility = ViewStates.Gone;

            if (plusPremiumFrameLayout != null)
                plusPremiumFrameLayout.Visibility = ViewStates.Gone;

            // OnClick becomes the holder's click callback and receives the tapped position.
            return new SquareWithTextViewHolder(context, view, imageView, relativeLayout, titleChannel, premiumChannelImage, plusPremiumFrameLayout, plusPremiumTextView,
                                                new Action<int>(OnClick));
        }

        /// <summary>
        /// The id is the position itself, so an item's id changes whenever it moves.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Only notifies the move; the channel sequence is not rearranged here. The new order
        /// arrives when ReorderItemsServer reloads Favorites. Returning true tells the touch helper
        /// the move was accepted.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            Swap(fromPosition, toPosition);

            return true;
        }

        public void SetPositionSelectedOnDrag(int position)
        {
            this.positionToNotDraw = position;
        }

        /// <summary>
        /// Removes the channel from the backing list before notifying, so ItemCount already
        /// reflects the removal when RecyclerView asks.
        /// </summary>
        public void OnItemDismiss(int position)
        {
            ((IList<Channel>)myChannels).RemoveAt(position);
            NotifyItemRemoved(position);
        }

        /// <summary>
        /// Called once per step of a drag. Only the first call of a drag sets the start index, and
        /// every call overwrites the end index.
        /// </summary>
        public void Swap(int index1, int index2)
        {
            if (this.isFirstTime)
            {
                this.firstItemMovedPosition = index1;
                isFirstTime = false;
            }

            ((Activity)context).RunOnUiThread(() =>
            {
                // The context must be an Activity, because of the cast used to post this
                // notification to its UI thread.
                NotifyItemMoved(index1, index2);
            });

            this.lastItemMovedPosition = index2;
        }

        /// <summary>
        /// Resets isFirstTime even when nothing is sent, so the next drag records a new start. A
        /// drag that ends where it began (for example 3 to 5 and back to 3) sends no request.
        /// </summary>
        public void ReorderItemsServer()
        {
            isFirstTime = true;

            if (this.firstItemMovedPosition != this.lastItemMovedPosition)
            {
                updateManager.ReorderFavorites(this.firstItemMovedPosition, this.lastItemMovedPosition);
                myChannels = dataManager.Favorites;
                // Makes the pair equal, so calling this again without a new drag sends nothing.
                this.firstItemMovedPosition = this.lastItemMovedPosition;
            }
        }

        /// <summary>
        /// Reacts to ACTION_POINTER_DOWN, which a non-primary pointer reports. Returning false lets
        /// the touch continue to other handlers such as the tile's click.
        /// </summary>
        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            if (MotionEventCompat.GetActionMasked(e) == (int)MotionEventActions.PointerDown)
            {
                mDragStartListener.OnStartDrag(recyclerView.FindContainingViewHolder(v));
            }

            return false;
        }

        /// <summary>
        /// Any access type other than Plus or Premium leaves the badge hidden, as reset in
        /// OnBindViewHolder.
        /// </summary>
        void SetPlusPremiumCell(MusicAccessTypeId musicAccessTypeId, SquareWithTextViewHolder viewHolder)
        {
            if (musicAccessTypeId == MusicAccessTypeId.Plus)
            {
                SetPremiumCell(false, viewHolder);
            }
            else if (musicAccessTypeId == MusicAccessTypeId.Premium)
            {
                SetPremiumCell(true, viewHolder);
            }
        }

        void SetPremiumCell(bool isPremium, SquareWithTextViewHolder viewHolder)
        {
            // Both views are optional in the inflated layout, so the badge is set only when both
            // were found.
            if (viewHolder.plusPremiumFrameLayout != null && viewHolder.plusPremiumTextView != null)
            {
                viewHolder.plusPremiumFrameLayout.Visibility = ViewStates.Visible;

                if (isPremium)
                {
                    viewHolder.plusPremiumTextView.Text = "PREMIUM";
                }
                else
                {
                    viewHolder.plusPremiumTextView.Text = "PLUS";
                }
            }
        }

        /// <summary>
        /// Everything that uses the position runs on the current activity's UI thread. It stores
        /// the channel id and current channel globally, loads the timeline controller with the
        /// channel, opens it as a fragment and asks the data manager for that channel.
        /// </summary>
        void OnClick(int position)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                DroidApplication.id = myChannels.ElementAt(position).Id;
                var channelContentController = XLabs.Ioc.Resolver.Resolve<ITimelineViewController>();
                channelContentController.Load(myChannels.ElementAt(position));
                DroidApplication.CurrentChannel = myChannels.ElementAt(position);
                DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)channelContentController);
                var holder = (SquareWithTextViewHolder)recyclerView.FindViewHolderForAdapterPosition(position);
                DroidApplication.CurrentChannel = myChannels.ElementAt(position);
                dataManager.GetChannel(myChannels.ElementAt(position).Id);
            });

            // Runs right after posting the work above, without waiting for it. It hides the soft
            // keyboard only when some view in the activity has focus, since its window token is
            // needed.
            if (DroidApplication.currentActivity.CurrentFocus != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)DroidApplication.currentActivity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(DroidApplication.currentActivity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
