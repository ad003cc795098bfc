/*
 * Displays a leading "Create" tile followed by the user's channels in a RecyclerView, and lets the
 * user reorder channels by dragging. Adapter position 0 is always the create tile, and adapter
 * position n maps to channel n - 1 in myChannels throughout the class. A touch on a channel image
 * can start a drag through the drag listener. Swap records only the first source and the last
 * target of a drag, and ReorderItemsServer sends that net move to the update manager, then reloads
 * the list from the data manager. Clicks open either a channel's timeline or the create-channel
 * screen.
 */
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Bellalix.Models;
using Bellalix.Models.Channels;
using Bellalix.Utils.Tools;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.MyChannels.ViewHolders;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.SessionLogic;
using Mivalor.ViewControllers.MyChannels;
using Mivalor.ViewControllers.Timeline;
using System;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using System.Collections.Generic;
using System.Linq;
using XLabs.Ioc;

namespace Mivalor.Droid.Adapters.MyChannels
{
    public class MyChannelsAdapter : RecyclerView.Adapter, IItemTouchHelperAdapter, View.IOnTouchListener
    {
        /// <summary>
        /// Channel index (adapter position minus one) of the item being dragged, or -1 when no drag
        /// is shown; while set, OnBindViewHolder dims every other item.
        /// </summary>
        int positionToNotDraw = -1;
        /// <summary>
        /// True until the first Swap of a drag; ReorderItemsServer resets it so the next drag
        /// records a fresh starting position.
        /// </summary>
        bool isFirstTime = true;
        IOnStartDragListener mDragStartListener;
        Context context;
        RecyclerView recyclerView;
        IEnumerable<Channel> myChannels;
        IUpdateManager updateManager;
        IDataManager dataManager;
        /// <summary>
        /// Adapter positions, not channel indices; they are converted with "- 1" only when sent to
        /// the update manager.
        /// </summary>
        int firstItemMovedPosition;
        int lastItemMovedPosition;
        private IColorsServices<Android.Graphics.Color> colorServices;
        private ISessionManager sessionManager;

        /// <summary>
        /// The list passed here must stay an IList, because OnItemDismiss casts myChannels back to
        /// IList to remove from it.
        /// </summary>
        public MyChannelsAdapter(Context context, IOnStartDragListener dragStartListener, RecyclerView recyclerView, IList<Channel> myChannels) : base()
        {
            this.context = context;
            this.mDragStartListener = dragStartListener;
            this.recyclerView = recyclerView;
            this.myChannels = myChannels;

            updateManager = Resolver.Resolve<IUpdateManager>();
            dataManager = Resolver.Resolve<IDataManager>();

            colorServices = Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
        }

        public void SetChannel(IEnumerable<Channel> myChannels)
        {
            this.myChannels = myChannels;
        }

        public override int ItemCount
        {
            // One extra slot for the create tile, so three channels give four items.
            get { return myChannels.Count() + 1; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var token = holder as MyChannelsViewHolder;

            if (position > 0)
            {
                token.imageView.SetOnTouchListener(this);

                // The local image is used only when there is no URL and a local image exists;
                // every other case goes through the URL path.
                if (myChannels.ElementAt(position - 1).ImageUrl == null && myChannels.ElementAt(position - 1).ImageLocal != null)
                {
                    token.LoadLocalImage(myChannels.ElementAt(position - 1).ImageLocal);
                }
                else
                {
                    token.LoadImageUrl(myChannels.ElementAt(position - 1).ImageUrl.ToSpecificFormat(Bellalix.Models.ResolutionType.OverThousand), Android.Graphics.Color.Transparent, false);
                }

                token.titleChannel.Text = myChannels.ElementAt(position - 1).Name;
                Android.Graphics.TypefaceStyle style = Android.Graphics.TypefaceStyle.Normal;
                token.titleChannel.SetTypeface(Fonts.Get(FontType.RobotoLight), style);

                sessionManager = Resolver.Resolve<ISessionManager>();

                var premiumManager = Resolver.Resolve<IPremiumManager>();

               
                // The premium badge is shown when the premium manager denies access to this
                // channel.
                if(!premiumManager.CheckIfIHaveAccess(myChannels.ElementAt(position -1 )))
                {
                    token.premiumChannelImage.Visibility = ViewStates.Visible;
                }
                else
                {
                    token.premiumChannelImage.Visibility = ViewStates.Gone;
                }


                // Example: dragging adapter position 3 sets positionToNotDraw to 2; binding
                // position 5 gives 4, which is not 2, so that item turns white at 0.8 alpha. The
                // dragged item itself keeps its current background.
                if (positionToNotDraw != -1 && positionToNotDraw != position - 1)
                {
                    token.relativeLayout.SetBackgroundColor(Android.Graphics.Color.White);
                    token.relativeLayout.Alpha = 0.8f;
                }
                else if (positionToNotDraw == -1)
                {
                    token.relativeLayout.SetBackgroundColor(Android.Graphics.Color.Transparent);
                }
            }
            else
            {
                token.titleChannel.Text = Resolver.Resolve<ILocalize>().GetString("Create");
                token.titleChannel.Gravity = GravityFlags.Bottom | GravityFlags.Center;

                // The create tile gets no image URL, only a tint from the profile color, or from
                // the first color in ColorsFactory when there is no profile.
                token.LoadImageUrl(String.Empty, colorServices.GetColor(dataManager.Profile != null ? dataManager.Profile.Color : ColorsFactory.ColorList.First()), true);

                // Here position - 1 is -1, so during any drag the create tile is always dimmed.
                if (positionToNotDraw != -1 && positionToNotDraw != position - 1)
                {
                    token.relativeLayout.SetBackgroundColor(Android.Graphics.Color.White);
                    token.relativeLayout.Alpha = 0.8f;
                }
                else if (positionToNotDraw == -1)
                {
                    token.relativeLayout.SetBackgroundColor(Android.Graphics.Color.Transparent);
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.BubbleItem, parent, false);
            var imageView = view.FindViewById<ImageView>(Resource.Id.imageView);
            var relativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout);
            var premiumImage = view.FindViewById<ImageView>(Resource.Id.premiumChannelImage);
            var title = view.FindViewById<TextView>(Resource.Id.titleChannel);
            var gradientShadow = view.FindViewById<RelativeLayout>(Resource.Id.gradientShadow);
            var gradientImage = view.FindViewById<ImageView>(Resource.Id.gradientImageShadow);
            var channelColor = view.FindViewById<View>(Resource.Id.channelColor);

            // The badge starts out hidden, and OnBindViewHolder decides its visibility per
            // channel.
            if(premiumImage != null)
                premiumImage.Visibility = ViewStates.Invisible;


            // The holder receives OnClick as its click callback.
            var viewHolder = new MyChannelsViewHolder(context, view,
                                                       imageView,
                                                       relativeLayout,
                                                       premiumImage,
                                                       title,
                                                       gradientShadow,
                                                       gradientImage,
                                                       channelColor,
                                                       OnClick);
            return viewHolder;
        }

        public override int GetItemViewType(int position)
        {
            // The create tile gets view type 1 and channels get 0, but OnCreateViewHolder ignores
            // viewType and inflates the same layout for both.
            return position == 0 ? 1 : 0;
        }

        public override long GetItemId(int position)
        {
            // Ids are positions, so an item's id changes when it moves.
            return position;
        }

        public bool OnItemMove(int fromPosition, int toPosition)
        {
            // Only the display is moved; myChannels stays in its old order until
            // ReorderItemsServer reloads it.
            Swap(fromPosition, toPosition);
            return true;
        }

        public void SetPositionSelectedOnDrag(int position)
        {
            // Converts an adapter position to a channel index. Passing 0 also yields -1, which
            // gives the same rendering as no drag.
            if (position != -1)
                positionToNotDraw = position - 1;
            else
                positionToNotDraw = position;
        }

        public void OnItemDismiss(int position)
        {
            ((IList<Channel>)myChannels).RemoveAt(position - 1);
            // RemoveAt uses the channel index, while the notification uses the adapter position.
            NotifyItemRemoved(position);
        }

        public void Swap(int index1, int index2)
        {
            // Only the first swap of a drag records where the item started.
            if (isFirstTime)
            {
                firstItemMovedPosition = index1;
                isFirstTime = false;
            }

            ((Activity)context).RunOnUiThread(() =>
            {
                // The notification is posted to the UI thread, which requires context to be an
                // Activity.
                NotifyItemMoved(index1, index2);
            });

            // Overwritten on every swap. Example: swaps 2→3, 3→4 and 4→5 leave first at 2 and last
            // at 5.
            lastItemMovedPosition = index2;
        }

        public void ReorderItemsServer()
        {
            isFirstTime = true;

            // When an item is dropped back where it started, nothing is sent.
            if (firstItemMovedPosition != lastItemMovedPosition)
            {
                // Converts to channel indices; in the example above, positions 2 and 5 are sent as
                // 1 and 4.
                updateManager.ReorderMyChannels(firstItemMovedPosition -1 , lastItemMovedPosition-1);
                // Reloaded because OnItemMove never reordered the local list; this is also why the
                // cast in OnItemDismiss relies on MyChannels being a list.
                myChannels = dataManager.MyChannels;
                // Setting the two positions equal makes a repeat call with no new swaps send
                // nothing.
                firstItemMovedPosition = lastItemMovedPosition;
            }
        }


        public bool OnTouch(View v, MotionEvent e)
        {
            // Only masked action code 5 starts a drag; the holder is looked up from the touched
            // image view.
            if (MotionEventCompat.GetActionMasked(e) == 5)
            {
                mDragStartListener.OnStartDrag(recyclerView.FindContainingViewHolder(v));
            }

            // Returning false leaves the touch unconsumed, so other handlers, including the click,
            // still receive it.
            return false;
        }

        void OnClick(int position)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                // A channel click sets the global active channel on the application and player
                // before loading and opening its timeline fragment.
                if (position != 0)
                {
                    DroidApplication.id = myChannels.ElementAt(position - 1).Id;
                    DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;
                    ITimelineViewController timeline = Resolver.Resolve<ITimelineViewController>();
                    timeline.Load(myChannels.ElementAt(position - 1));
                    DroidApplication.CurrentChannel = myChannels.ElementAt(position - 1);
                    DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)timeline);
                }
                else
                {
                    // The create tile opens the create-channel controller, cast to a support
                    // Fragment.
                    DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)Resolver.Resolve<ICreateChannelMyChannelsViewController>());
                }
            });

            // This runs right away rather than inside the posted action, so the keyboard may be
            // hidden before the new fragment opens.
            if (((Activity)DroidApplication.currentActivity).CurrentFocus != null)
            {
                InputMethodManager imm = (InputMethodManager)((Context)DroidApplication.currentActivity).GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(((Activity)DroidApplication.currentActivity).CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
