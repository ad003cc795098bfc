// Stands in for Android.Views: the view tree (View, ViewGroup, layout params, ids, visibility, parents), the input
// events a tap raises (Click, Touch, FocusChange), menus, windows and the property animator.
// Nothing is drawn: sizes are the layout params or the screen's, and animations jump to their end on the UI queue.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public interface IViewParent : Runtime.IJavaObject
    {
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        readonly List<IOnClickListener> clickListeners = new List<IOnClickListener>();
        IOnTouchListener touchListener;
        ViewTreeObserver observer;
        bool focused;
        int? measuredWidth;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, Util.IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, Util.IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public IViewParent Parent { get; internal set; }

        public virtual ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        public bool Focusable { get; set; }

        public bool Selected { get; set; }

        public float Alpha { get; set; } = 1f;

        public float Rotation { get; set; }

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Drawable Background { get; set; }

        public string ContentDescription { get; set; }

        public bool DrawingCacheEnabled { get; set; }

        public DrawingCacheQuality DrawingCacheQuality { get; set; }

        public Graphics.Bitmap DrawingCache
        {
            // Each read gives a new blank Width×Height bitmap with nothing drawn into it. Android
            // instead returns the view's cached rendering.
            get { return Graphics.Bitmap.CreateBitmap(Width, Height, Graphics.Bitmap.Config.Argb8888); }
        }

        public Android.OS.IBinder WindowToken
        {
            // Each read gives a new Binder, even when the view is not attached. Android returns
            // null off-window and the same token while attached.
            get { return new Android.OS.Binder(); }
        }

        public int Width
        {
            // Unlike Android, where the size is 0 until a layout pass sets it, this stub derives
            // the size from the layout params. A positive value is used as is, MatchParent gives
            // the screen's size, and any other value gives 150. For example, with no layout params
            // on a 1080-pixel-wide screen, Width is 1080 and Height is 150.
            get { return Size(LayoutParameters?.Width ?? ViewGroup.LayoutParams.MatchParent, Context?.Resources.DisplayMetrics.WidthPixels ?? 1080); }
        }

        public int Height
        {
            get { return Size(LayoutParameters?.Height ?? ViewGroup.LayoutParams.WrapContent, Context?.Resources.DisplayMetrics.HeightPixels ?? 1920); }
        }

        public int MeasuredWidth
        {
            get { return measuredWidth ?? Width; }
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int PaddingTop { get; }

        public int PaddingBottom { get; }

        public ViewTreeObserver ViewTreeObserver
        {
            get { return observer ?? (observer = new ViewTreeObserver()); }
        }

        public View RootView
        {
            get
            {
                var view = this;
                while (view.Parent is View)
                {
                    view = (View)view.Parent;
                }
                return view;
            }
        }

        /// <summary>Part of a window: its root is an activity's content frame or a shown dialog.</summary>
        public bool IsAttachedToWindow
        {
            get { return RootView.Attached; }
        }

        public bool IsShown
        {
            get
            {
                for (var view = this; view != null; view = view.Parent as View)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                }
                return IsAttachedToWindow;
            }
        }

        public bool HasOnClickListeners
        {
            get { return Click != null || clickListeners.Count > 0; }
        }

        public bool HasTouchListeners
        {
            get { return Touch != null || touchListener != null; }
        }

        internal bool Attached { get; set; }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>This view and every view below it, depth first in child order.</summary>
        public IEnumerable<View> Descendants()
        {
            yield return this;
            var group = this as ViewGroup;
            if (group != null)
            {
                foreach (var child in group.Children.ToList())
                {
                    foreach (var view in child.Descendants())
                    {
                        yield return view;
                    }
                }
            }
        }

        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        public bool PerformClick()
        {
            var handled = HasOnClickListeners;
            OnClicking();
            Click?.Invoke(this, EventArgs.Empty);
            foreach (var listener in clickListeners.ToList())
            {
                listener.OnClick(this);
            }
            return handled;
        }

        internal virtual void OnClicking()
        {
        }

        /// <summary>Delivers a touch event as the framework does: the touch listener first, then a click on Up if not handled.</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            var handled = false;
            if (touchListener != null)
            {
                handled = touchListener.OnTouch(this, e);
            }
            if (!handled && Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                handled = args.Handled;
            }
            // Enabled is never checked here, so a disabled view still hears its touch listener and
            // still clicks. A lone Up also clicks without a prior Down, whereas Android clicks
            // only after a press.
            if (!handled && e.Action == MotionEventActions.Up && HasOnClickListeners)
            {
                PerformClick();
                handled = true;
            }
            return handled;
        }

        public void SetOnClickListener(IOnClickListener listener)
        {
            clickListeners.Clear();
            if (listener != null)
            {
                clickListeners.Add(listener);
            }
        }

        public void SetOnTouchListener(IOnTouchListener listener)
        {
            touchListener = listener;
        }

        public bool RequestFocus()
        {
            // Focusable is ignored and true is always returned. The previously focused view keeps
            // its own focused flag, because only the activity's CurrentFocus moves. Android
            // declines unfocusable views and clears the old focus.
            SetFocused(true);
            return true;
        }

        internal void SetFocused(bool value)
        {
            if (focused == value)
            {
                return;
            }
            focused = value;
            var activity = Context as App.Activity;
            if (activity != null)
            {
                activity.CurrentFocus = value ? this : activity.CurrentFocus == this ? null : activity.CurrentFocus;
            }
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, value));
        }

        public void SetBackgroundColor(Graphics.Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void SetBackgroundDrawable(Drawable background)
        {
            Background = background;
        }

        /// <summary>
        /// Both minimum setters ignore their argument, unlike Android, which stores the minimum for
        /// measuring.
        /// </summary>
        public void SetMinimumHeight(int minHeight)
        {
        }

        public void SetMinimumWidth(int minWidth)
        {
        }

        public float GetX()
        {
            return Left + TranslationX;
        }

        public float GetY()
        {
            return Top + TranslationY;
        }

        public void SetX(float x)
        {
            TranslationX = x - Left;
        }

        public void SetY(float y)
        {
            TranslationY = y - Top;
        }

        public void GetWindowVisibleDisplayFrame(Graphics.Rect outRect)
        {
            // The frame is always the whole display. Android leaves out the areas the system bars
            // cover.
            outRect.Set(0, 0, Context.Resources.DisplayMetrics.WidthPixels, Context.Resources.DisplayMetrics.HeightPixels);
        }

        public void BuildDrawingCache()
        {
        }

        public void DestroyDrawingCache()
        {
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(Width, Height);
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            // Only the width is kept, and the height argument is dropped. Android records both
            // dimensions.
            this.measuredWidth = measuredWidth;
        }

        public void SetLayerType(LayerType layerType, Graphics.Paint paint)
        {
        }

        public void RequestLayout()
        {
        }

        public void ForceLayout()
        {
        }

        public void BringToFront()
        {
            var parent = Parent as ViewGroup;
            if (parent != null)
            {
                parent.Children.Remove(this);
                parent.Children.Add(this);
            }
        }

        public ViewPropertyAnimator Animate()
        {
            // Each call makes a fresh animator. Android returns the same animator for a view on
            // every call.
            return new ViewPropertyAnimator(this);
        }

        /// <summary>Nothing moves on the stand-in: the animation starts and ends on the next turn of the UI queue.</summary>
        public void StartAnimation(Animations.Animation animation)
        {
            animation.Run(this);
        }

        static int Size(int spec, int full)
        {
            return spec > 0 ? spec : spec == ViewGroup.LayoutParams.MatchParent ? full : 150;
        }

        public interface IOnClickListener : Runtime.IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener : Runtime.IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus)
            {
                Handled = handled;
                HasFocus = hasFocus;
            }

            public bool Handled { get; set; }

            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        internal List<View> Children { get; } = new List<View>();

        public int ChildCount
        {
            get { return Children.Count; }
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < Children.Count ? Children[index] : null;
        }

        public void AddView(View child)
        {
            AddView(child, -1, null);
        }

        public void AddView(View child, LayoutParams layoutParams)
        {
            AddView(child, -1, layoutParams);
        }

        public virtual void AddView(View child, int index, LayoutParams layoutParams)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.LayoutParameters = layoutParams ?? child.LayoutParameters ?? GenerateDefaultLayoutParams();
            child.Parent = this;
            // An index past the end appends the child. Android throws IndexOutOfBoundsException
            // for it.
            if (index < 0 || index > Children.Count)
            {
                Children.Add(child);
            }
            else
            {
                Children.Insert(index, child);
            }
        }

        public virtual void RemoveView(View view)
        {
            if (Children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in Children.ToList())
            {
                RemoveView(child);
            }
        }

        public virtual LayoutParams GenerateLayoutParams(Util.IAttributeSet attrs)
        {
            // The attribute set is ignored, so inflated views get the defaults rather than their
            // layout_width and layout_height.
            return GenerateDefaultLayoutParams();
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            // Android's ViewGroup defaults to WrapContent×WrapContent plain LayoutParams. This
            // stub gives MarginLayoutParams of MatchParent×WrapContent.
            return new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in Children.ToList())
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        /// <summary>The next layout pass is the next turn of the UI queue: the listener hears it there.</summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            // The listener runs once on the next turn of the UI queue. Android calls it after
            // every layout until it is removed.
            UiThread.Post(listener.OnGlobalLayout);
        }

        public interface IOnGlobalLayoutListener : Runtime.IJavaObject
        {
            void OnGlobalLayout();
        }
    }

    public sealed class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        readonly List<Action> changes = new List<Action>();
        Java.Lang.IRunnable endAction;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
            // Every queued change and the end action run together on the next UI-queue turn,
            // whatever duration is set.
            UiThread.Post(End);
        }

        public ViewPropertyAnimator Alpha(float value)
        {
            return Change(() => view.Alpha = value);
        }

        public ViewPropertyAnimator ScaleX(float value)
        {
            return Change(() => view.ScaleX = value);
        }

        public ViewPropertyAnimator ScaleY(float value)
        {
            return Change(() => view.ScaleY = value);
        }

        public ViewPropertyAnimator X(float value)
        {
            return Change(() => view.SetX(value));
        }

        public ViewPropertyAnimator Y(float value)
        {
            return Change(() => view.SetY(value));
        }

        public ViewPropertyAnimator TranslationXBy(float value)
        {
            return Change(() => view.TranslationX += value);
        }

        public ViewPropertyAnimator TranslationYBy(float value)
        {
            return Change(() => view.TranslationY += value);
        }

        public ViewPropertyAnimator SetDuration(long duration)
        {
            // The duration is ignored. The end state lands on the next UI-queue turn.
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable)
        {
            endAction = runnable;
            return this;
        }

        ViewPropertyAnimator Change(Action change)
        {
            changes.Add(change);
            return this;
        }

        void End()
        {
            foreach (var change in changes)
            {
                change();
            }
            endAction?.Run();
        }
    }

    public enum LayerType
    {
        None = 0,
        Hardware = 2
    }

    public interface ISurfaceHolder : Runtime.IJavaObject
    {
        Surface Surface { get; }

        void AddCallback(ISurfaceHolderCallback callback);

        void RemoveCallback(ISurfaceHolderCallback callback);
    }

    public interface ISurfaceHolderCallback : Runtime.IJavaObject
    {
        void SurfaceCreated(ISurfaceHolder holder);

        void SurfaceChanged(ISurfaceHolder holder, Graphics.Format format, int width, int height);

        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    /// <summary>No surface is ever created, so its callbacks are never called.</summary>
    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context)
        {
        }

        public ISurfaceHolder Holder { get; } = new SurfaceHolder();

        sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            public Surface Surface { get; } = new Surface(null);

            public void AddCallback(ISurfaceHolderCallback callback)
            {
            }

            public void RemoveCallback(ISurfaceHolderCallback callback)
            {
            }
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            RawX = x;
            RawY = y;
        }

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked
        {
            get { return Action; }
        }

        public float RawX { get; }

        public float RawY { get; }

        public float GetX()
        {
            // The raw screen position is returned. Android gives a position relative to the view.
            return RawX;
        }
    }

    public sealed class VelocityTracker : Java.Lang.Object
    {
        public float XVelocity { get; private set; }

        public float YVelocity { get; private set; }

        public static VelocityTracker Obtain()
        {
            return new VelocityTracker();
        }

        public void AddMovement(MotionEvent e)
        {
        }

        /// <summary>
        /// Nothing is computed, so XVelocity and YVelocity stay 0.
        /// </summary>
        public void ComputeCurrentVelocity(int units)
        {
        }

        public void Clear()
        {
        }
    }

    public enum DrawingCacheQuality
    {
        High = 1048576
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
        Bottom = 80
    }

    public interface IMenu : Runtime.IJavaObject
    {
        int Size();

        IMenuItem GetItem(int index);

        IMenuItem FindItem(int id);
    }

    public interface IMenuItem : Runtime.IJavaObject
    {
        int ItemId { get; }

        string TitleFormatted { get; }

        Drawable Icon { get; }

        bool IsChecked { get; }

        IMenuItem SetTitle(string title);

        IMenuItem SetTitle(Android.Text.SpannableString title);

        IMenuItem SetChecked(bool check);

        IMenuItem SetIcon(Drawable icon);
    }

    /// <summary>A menu read from Resources/menu/&lt;name&gt;.xml: an item per &lt;item android:id android:title&gt;.</summary>
    public sealed class Menu : Java.Lang.Object, IMenu
    {
        readonly List<IMenuItem> items = new List<IMenuItem>();

        public static Menu Inflate(string name)
        {
            var menu = new Menu();
            var document = System.Xml.Linq.XDocument.Load(AppResources.File("menu", name));
            System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var item in document.Root.Elements("item"))
            {
                var id = (string)item.Attribute(android + "id");
                menu.items.Add(new Item(id == null ? View.NoId : AppResources.IdFor(id.Substring(id.IndexOf('/') + 1)), AppResources.Text((string)item.Attribute(android + "title"))));
            }
            return menu;
        }

        public int Size()
        {
            return items.Count;
        }

        public IMenuItem GetItem(int index)
        {
            return items[index];
        }

        public IMenuItem FindItem(int id)
        {
            return items.FirstOrDefault(i => i.ItemId == id);
        }

        sealed class Item : Java.Lang.Object, IMenuItem
        {
            public Item(int id, string title)
            {
                ItemId = id;
                TitleFormatted = title;
            }

            public int ItemId { get; }

            public string TitleFormatted { get; private set; }

            /// <summary>
            /// A new empty drawable stands in when no icon is set. Android returns null in that
            /// case.
            /// </summary>
            public Drawable Icon { get; private set; } = new Drawable();

            public bool IsChecked { get; private set; }

            public IMenuItem SetTitle(string title)
            {
                TitleFormatted = title;
                return this;
            }

            public IMenuItem SetTitle(Android.Text.SpannableString title)
            {
                TitleFormatted = title.ToString();
                return this;
            }

            public IMenuItem SetChecked(bool check)
            {
                IsChecked = check;
                return this;
            }

            public IMenuItem SetIcon(Drawable icon)
            {
                Icon = icon;
                return this;
            }
        }
    }

    public interface IWindowManager : Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public int Width
        {
            get { return Application.Context.Resources.DisplayMetrics.WidthPixels; }
        }

        public int Height
        {
            get { return Application.Context.Resources.DisplayMetrics.HeightPixels; }
        }

        public void GetSize(Graphics.Point outSize)
        {
            outSize.X = Width;
            outSize.Y = Height;
        }

        static class Application
        {
            public static Context Context
            {
                get { return Android.App.Application.Context; }
            }
        }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128
    }

    public class Window : Java.Lang.Object
    {
        internal Window(View decorView)
        {
            DecorView = decorView;
        }

        public View DecorView { get; }

        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
    }

    public class Surface : Java.Lang.Object
    {
        public Surface(Graphics.SurfaceTexture surfaceTexture)
        {
        }
    }

    /// <summary>The surface becomes available on the next turn of the UI queue after a listener is set on a view in a window (nothing is drawn on it).</summary>
    public class TextureView : View
    {
        ISurfaceTextureListener listener;

        public TextureView(Context context, Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ISurfaceTextureListener SurfaceTextureListener
        {
            get
            {
                return listener;
            }
            set
            {
                listener = value;
                UiThread.Post(() =>
                {
                    if (listener == value && value != null && SurfaceTexture == null && IsAttachedToWindow)
                    {
                        SurfaceTexture = new Graphics.SurfaceTexture();
                        value.OnSurfaceTextureAvailable(SurfaceTexture, Width, Height);
                    }
                });
            }
        }

        public Graphics.SurfaceTexture SurfaceTexture { get; private set; }

        public Graphics.Matrix GetTransform(Graphics.Matrix transform)
        {
            return transform ?? new Graphics.Matrix();
        }

        /// <summary>
        /// The matrix is ignored, so GetTransform never reflects it.
        /// </summary>
        public void SetTransform(Graphics.Matrix transform)
        {
        }

        public interface ISurfaceTextureListener : Runtime.IJavaObject
        {
            void OnSurfaceTextureAvailable(Graphics.SurfaceTexture surface, int width, int height);

            bool OnSurfaceTextureDestroyed(Graphics.SurfaceTexture surface);

            void OnSurfaceTextureSizeChanged(Graphics.SurfaceTexture surface, int width, int height);

            void OnSurfaceTextureUpdated(Graphics.SurfaceTexture surface);
        }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class Animation : Java.Lang.Object
    {
        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        internal void Run(View view)
        {
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            UiThread.Post(() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this)));
        }

        public class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id)
        {
            // The resource id is ignored and a blank animation is returned. Android loads the
            // animation from resources.
            return new Animation();
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            return true;
        }
    }
}
