// Stands in for the support library's RecyclerView (Android.Support.V7.Widget and .Helper): setting or notifying
// an adapter lays out every item (a holder created and bound per position, its ItemView added as a child so that
// FindViewById and taps reach it); the layout managers report a window of the first items as visible, and scroll
// listeners hear ScrollBy. Also Toolbar, the snap helpers, item decorations and the drag helper.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int ScrollStateIdle = 0;
        const int MaxItems = 500;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        readonly List<IOnChildAttachStateChangeListener> attachListeners = new List<IOnChildAttachStateChangeListener>();
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        Adapter adapter;
        LayoutManager layoutManager;
        bool layingOut;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool HasFixedSize { get; set; }

        /// <summary>The drag helper attached to this list, if any.</summary>
        public Helper.ItemTouchHelper TouchHelper { get; internal set; }

        /// <summary>The holders laid out, one per adapter position.</summary>
        public IList<ViewHolder> Holders
        {
            get { return holders.ToList(); }
        }

        public Adapter GetAdapter()
        {
            return adapter;
        }

        public void SetAdapter(Adapter newAdapter)
        {
            adapter?.Attached.Remove(this);
            adapter = newAdapter;
            adapter?.Attached.Add(this);
            adapter?.OnAttachedToRecyclerView(this);
            Relayout();
        }

        public LayoutManager GetLayoutManager()
        {
            return layoutManager;
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            if (layout != null)
            {
                layout.RecyclerView = this;
            }
        }

        /// <summary>
        /// Empty body: the size is ignored, unlike the support library, which keeps that many
        /// off-screen views ready for reuse.
        /// </summary>
        public void SetItemViewCacheSize(int size)
        {
        }

        /// <summary>
        /// The decorations are only stored: GetItemOffsets and OnDrawOver are never called here,
        /// unlike the support library, which calls them during layout and drawing.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor)
        {
            decorations.Add(decor);
        }

        public void RemoveItemDecoration(ItemDecoration decor)
        {
            decorations.Remove(decor);
        }

        public void AddOnScrollListener(OnScrollListener listener)
        {
            scrollListeners.Add(listener);
        }

        public void RemoveOnScrollListener(OnScrollListener listener)
        {
            scrollListeners.Remove(listener);
        }

        public void ClearOnScrollListeners()
        {
            scrollListeners.Clear();
        }

        /// <summary>Children already laid out count as attached after it: on a phone the layout pass comes after the caller's code.</summary>
        public void AddOnChildAttachStateChangeListener(IOnChildAttachStateChangeListener listener)
        {
            attachListeners.Add(listener);
            foreach (var holder in holders.ToList())
            {
                listener.OnChildViewAttachedToWindow(holder.ItemView);
            }
        }

        public void ScrollToPosition(int position)
        {
            layoutManager?.ScrollToPosition(position);
        }

        /// <summary>
        /// Jumps at once, like ScrollToPosition, unlike the support library, which animates the
        /// scroll.
        /// </summary>
        public void SmoothScrollToPosition(int position)
        {
            ScrollToPosition(position);
        }

        /// <summary>Moves the visible window by dy pixels (an item is 200 px high) and tells the scroll listeners.</summary>
        public void ScrollBy(int dx, int dy)
        {
            layoutManager?.ScrollToPosition(Math.Max(0, (layoutManager?.FirstVisible ?? 0) + dy / LayoutManager.ItemHeight));
            foreach (var listener in scrollListeners.ToList())
            {
                listener.OnScrollStateChanged(this, 1);
                listener.OnScrolled(this, dx, dy);
                listener.OnScrollStateChanged(this, ScrollStateIdle);
            }
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position)
        {
            return position >= 0 && position < holders.Count ? holders[position] : null;
        }

        public ViewHolder FindViewHolderForLayoutPosition(int position)
        {
            return FindViewHolderForAdapterPosition(position);
        }

        public ViewHolder GetChildViewHolder(View child)
        {
            return holders.FirstOrDefault(h => h.ItemView == child);
        }

        /// <summary>The holder of the item that holds view (the view itself or one of its descendants), or null.</summary>
        public ViewHolder FindContainingViewHolder(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v.Parent == this)
                {
                    return GetChildViewHolder(v);
                }
            }
            return null;
        }

        public int GetChildAdapterPosition(View child)
        {
            return GetChildViewHolder(child)?.AdapterPosition ?? NoPosition;
        }

        public override LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        internal int ItemCount
        {
            get { return adapter?.ItemCount ?? 0; }
        }

        /// <summary>Recycles every holder and creates and binds one per position again (later, if asked while laying out).</summary>
        internal void Relayout()
        {
            if (layingOut)
            {
                UiThread.Post(Relayout);
                return;
            }
            layingOut = true;
            try
            {
                foreach (var holder in holders)
                {
                    Detach(holder);
                }
                holders.Clear();
                // Unlike the support library, which creates and binds only the visible items and
                // reuses their holders, every position up to 500 gets its own new holder here.
                var count = Math.Min(ItemCount, MaxItems);
                for (var position = 0; position < count; position++)
                {
                    var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                    holders.Add(holder);
                    Bind(holder, position);
                    if (holder.ItemView.Parent != null)
                    {
                        ((ViewGroup)holder.ItemView.Parent).RemoveView(holder.ItemView);
                    }
                    AddView(holder.ItemView);
                    adapter.OnViewAttachedToWindow(holder);
                    foreach (var listener in attachListeners.ToList())
                    {
                        listener.OnChildViewAttachedToWindow(holder.ItemView);
                    }
                }
            }
            finally
            {
                layingOut = false;
            }
        }

        internal void Rebind(int position)
        {
            if (layingOut || position < 0 || position >= holders.Count || position >= ItemCount || holders[position].ItemViewType != adapter.GetItemViewType(position))
            {
                Relayout();
                return;
            }
            layingOut = true;
            try
            {
                Bind(holders[position], position);
            }
            finally
            {
                layingOut = false;
            }
        }

        /// <summary>Moves the holder at from to the place of to without binding it again, as a phone's item animator does.</summary>
        internal void Move(int from, int to)
        {
            if (layingOut || from < 0 || to < 0 || from >= holders.Count || to >= holders.Count)
            {
                Relayout();
                return;
            }
            var holder = holders[from];
            var index = Children.IndexOf(holders[to].ItemView);
            holders.RemoveAt(from);
            holders.Insert(to, holder);
            RemoveView(holder.ItemView);
            AddView(holder.ItemView, index, holder.ItemView.LayoutParameters);
            for (var position = 0; position < holders.Count; position++)
            {
                holders[position].Position = position;
            }
        }

        void Bind(ViewHolder holder, int position)
        {
            holder.Position = position;
            holder.ItemViewType = adapter.GetItemViewType(position);
            holder.ItemId = adapter.GetItemId(position);
            adapter.OnBindViewHolder(holder, position);
        }

        void Detach(ViewHolder holder)
        {
            foreach (var listener in attachListeners.ToList())
            {
                listener.OnChildViewDetachedFromWindow(holder.ItemView);
            }
            RemoveView(holder.ItemView);
            adapter?.OnViewRecycled(holder);
            holder.Position = NoPosition;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal List<RecyclerView> Attached { get; } = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position)
            {
                return 0;
            }

            public virtual long GetItemId(int position)
            {
                return NoPosition;
            }

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public void NotifyDataSetChanged()
            {
                Each(r => r.Relayout());
            }

            public void NotifyItemChanged(int position)
            {
                Each(r => r.Rebind(position));
            }

            /// <summary>
            /// The payload is dropped, unlike the support library, which passes it to the adapter's
            /// bind call; here the item is bound as a plain change.
            /// </summary>
            public void NotifyItemChanged(int position, Java.Lang.Object payload)
            {
                NotifyItemChanged(position);
            }

            public void NotifyItemRangeChanged(int positionStart, int itemCount)
            {
                NotifyDataSetChanged();
            }

            /// <summary>
            /// Every insert, removal or range change here lays out the whole list again, unlike the
            /// support library, which rebinds and animates only the affected items.
            /// </summary>
            public void NotifyItemInserted(int position)
            {
                NotifyDataSetChanged();
            }

            public void NotifyItemRangeInserted(int positionStart, int itemCount)
            {
                NotifyDataSetChanged();
            }

            public void NotifyItemRemoved(int position)
            {
                NotifyDataSetChanged();
            }

            public void NotifyItemMoved(int fromPosition, int toPosition)
            {
                Each(r => r.Move(fromPosition, toPosition));
            }

            void Each(Action<RecyclerView> action)
            {
                foreach (var recycler in Attached.ToList())
                {
                    UiThread.Run(() => action(recycler));
                }
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                if (itemView == null)
                {
                    throw new Java.Lang.IllegalArgumentException("itemView may not be null");
                }
                ItemView = itemView;
            }

            public View ItemView { get; }

            public int Position { get; internal set; } = NoPosition;

            public int AdapterPosition
            {
                get { return Position; }
            }

            public int ItemViewType { get; internal set; }

            public long ItemId { get; internal set; } = NoPosition;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal const int ItemHeight = 200;
            internal const int VisibleItems = 8;

            internal RecyclerView RecyclerView { get; set; }

            internal int FirstVisible { get; set; }

            public int ItemCount
            {
                get { return RecyclerView?.ItemCount ?? 0; }
            }

            public virtual void ScrollToPosition(int position)
            {
                FirstVisible = Math.Max(0, Math.Min(position, ItemCount - 1));
            }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }

        public interface IOnChildAttachStateChangeListener : Runtime.IJavaObject
        {
            void OnChildViewAttachedToWindow(View view);

            void OnChildViewDetachedFromWindow(View view);
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
            {
            }

            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        public class State : Java.Lang.Object
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }

        public bool ReverseLayout { get; set; }

        public int FindFirstVisibleItemPosition()
        {
            return ItemCount == 0 ? RecyclerView.NoPosition : FirstVisible;
        }

        public int FindFirstCompletelyVisibleItemPosition()
        {
            return FindFirstVisibleItemPosition();
        }

        public int FindLastVisibleItemPosition()
        {
            return ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(ItemCount, FirstVisible + VisibleItems) - 1;
        }

        /// <summary>
        /// The offset is ignored: the position becomes the first visible one, unlike the support
        /// library, which places it that many pixels from the start.
        /// </summary>
        public void ScrollToPositionWithOffset(int position, int offset)
        {
            ScrollToPosition(position);
        }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        SpanSizeLookup spanSizeLookup;

        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        public GridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }

        /// <summary>
        /// The lookup is only stored and never asked for span sizes, unlike the support library,
        /// which uses it to place items across the spans.
        /// </summary>
        public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup)
        {
            this.spanSizeLookup = spanSizeLookup;
        }

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
    }

    public abstract class SnapHelper : Java.Lang.Object
    {
        /// <summary>
        /// Empty body: no snapping happens, unlike the support library, which hooks into the list's
        /// fling and scroll handling.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
        }
    }

    public class LinearSnapHelper : SnapHelper
    {
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Support.V7.Widget.Helper
{
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int ActionStateIdle = 0;
        public const int ActionStateDrag = 2;
        readonly Callback callback;
        RecyclerView recyclerView;

        public ItemTouchHelper(Callback callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Unlike the support library, which accepts null to detach and registers itself as a
        /// decoration and touch listener, this only records the list, and a null list throws here.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            this.recyclerView = recyclerView;
            recyclerView.TouchHelper = this;
        }

        /// <summary>
        /// Empty body: no drag starts, unlike the support library, which begins dragging the given
        /// holder.
        /// </summary>
        public void StartDrag(RecyclerView.ViewHolder viewHolder)
        {
        }

        /// <summary>A finger holds item from and drops it on position to: OnMove a step at a time while the callback accepts, then ClearView.</summary>
        public bool Drag(int from, int to)
        {
            var holder = recyclerView.FindViewHolderForAdapterPosition(from);
            if (holder == null || callback.GetMovementFlags(recyclerView, holder) >> 16 == 0)
            {
                return false;
            }
            callback.OnSelectedChanged(holder, ActionStateDrag);
            for (var position = from; position != to; position += Math.Sign(to - from))
            {
                var target = recyclerView.FindViewHolderForAdapterPosition(position + Math.Sign(to - from));
                if (target == null || !callback.OnMove(recyclerView, recyclerView.FindViewHolderForAdapterPosition(position), target))
                {
                    break;
                }
            }
            callback.OnSelectedChanged(null, ActionStateIdle);
            callback.ClearView(recyclerView, holder);
            return true;
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual bool IsLongPressDragEnabled
            {
                get { return true; }
            }

            public virtual bool IsItemViewSwipeEnabled
            {
                get { return true; }
            }

            /// <summary>
            /// Only the drag and swipe bytes are set, unlike the support library, which also puts
            /// the swipe and drag directions together in the lowest byte for the idle state.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags)
            {
                return (swipeFlags << 8) | (dragFlags << 16);
            }

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
            {
            }

            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
            }
        }
    }
}
