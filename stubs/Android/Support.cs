// Stands in for the rest of the Android support libraries the droid code uses (V4 Content/View/Widget/Media,
// Design's BottomNavigationView and FloatingActionButton, Percent, ConstraintLayout), Android.Animation,
// Android.Manifest and the bits of Java reflection the code calls (there are no Java fields to reach).
using System;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission)
        {
            return Android.Host.Shell.GrantedPermissions.Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }

        /// <summary>The colour from the app's Resources/values (colors.xml).</summary>
        public static int GetColor(Context context, int id)
        {
            return AppResources.GetColor(id);
        }

        /// <summary>An image resource as Android loads it: a bitmap drawable (blank here, images are not decoded).</summary>
        public static Graphics.Drawables.Drawable GetDrawable(Context context, int id)
        {
            return new Graphics.Drawables.BitmapDrawable(context?.Resources, Graphics.Bitmap.Sized(100, 100));
        }
    }
}

namespace Android.Support.V4.View
{
    public static class ViewCompat
    {
        /// <summary>
        /// Empty here, so no insets are dispatched again, unlike Android, where this asks for a new
        /// pass of window insets to the view.
        /// </summary>
        public static void RequestApplyInsets(Views.View view)
        {
        }
    }

    public static class MotionEventCompat
    {
        public static int GetActionMasked(MotionEvent e)
        {
            return (int)e.ActionMasked;
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        IOnRefreshListener listener;

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public void SetOnRefreshListener(IOnRefreshListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// The offsets are ignored, unlike the support library, where they set where the refresh
        /// spinner starts and ends.
        /// </summary>
        public void SetProgressViewOffset(bool scale, int start, int end)
        {
        }

        /// <summary>The user pulls the list down to refresh.</summary>
        public void PullToRefresh()
        {
            Refreshing = true;
            listener?.OnRefresh();
        }

        public interface IOnRefreshListener : Runtime.IJavaObject
        {
            void OnRefresh();
        }
    }
}

namespace Android.Support.V4.Media
{
    public class MediaMetadataCompat : Java.Lang.Object
    {
        public const string MetadataKeyTitle = "android.media.metadata.TITLE";
        public const string MetadataKeyArtist = "android.media.metadata.ARTIST";
        public const string MetadataKeyAlbumArt = "android.media.metadata.ALBUM_ART";

        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The value is dropped and Build returns empty metadata, unlike the support library,
            /// whose builder stores each key's value in the metadata it builds.
            /// </summary>
            public Builder PutString(string key, string value)
            {
                return this;
            }

            public Builder PutBitmap(string key, Graphics.Bitmap value)
            {
                return this;
            }

            public MediaMetadataCompat Build()
            {
                return new MediaMetadataCompat();
            }
        }
    }
}

namespace Android.Support.V4.Media.Session
{
    public class MediaSessionCompat : Java.Lang.Object
    {
        public MediaSessionCompat(Context context, string tag)
        {
        }

        public bool Active { get; set; }

        public MediaMetadataCompat Metadata { get; private set; }

        public void SetMetadata(MediaMetadataCompat metadata)
        {
            Metadata = metadata;
        }

        /// <summary>
        /// Empty here, unlike the support library, where Release frees the session so it can no
        /// longer be used.
        /// </summary>
        public void Release()
        {
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>The bar of menu items read from app:menu: a BottomNavigationMenuView holding an item view per item (its id the item's).</summary>
    public class BottomNavigationView : FrameLayout
    {
        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var menu = attrs?.GetAttributeValue("http://schemas.android.com/apk/res-auto", "menu");
            Menu = menu == null ? new Views.Menu() : Views.Menu.Inflate(menu.Substring(menu.IndexOf('/') + 1));
            var menuView = new Internal.BottomNavigationMenuView(context);
            for (var index = 0; index < Menu.Size(); index++)
            {
                var item = Menu.GetItem(index);
                var itemView = new Internal.BottomNavigationItemView(context, item);
                itemView.Click += (sender, e) => Select(item);
                menuView.AddView(itemView);
            }
            AddView(menuView);
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu { get; }

        public int SelectedItemId
        {
            get
            {
                for (var index = 0; index < Menu.Size(); index++)
                {
                    if (Menu.GetItem(index).IsChecked)
                    {
                        return Menu.GetItem(index).ItemId;
                    }
                }
                return NoId;
            }
            set
            {
                var item = Menu.FindItem(value);
                if (item != null)
                {
                    Select(item);
                }
            }
        }

        void Select(IMenuItem item)
        {
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            if (args.Handled)
            {
                for (var index = 0; index < Menu.Size(); index++)
                {
                    Menu.GetItem(index).SetChecked(Menu.GetItem(index) == item);
                }
            }
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }
    }
}

namespace Android.Support.Design.Internal
{
    public class BottomNavigationMenuView : ViewGroup
    {
        public BottomNavigationMenuView(Context context) : base(context)
        {
        }

        public void UpdateMenuView()
        {
        }
    }

    public class BottomNavigationItemView : FrameLayout
    {
        public BottomNavigationItemView(Context context, IMenuItem item) : base(context)
        {
            ItemData = item;
            Id = item.ItemId;
        }

        public IMenuItem ItemData { get; }

        public string Text
        {
            get { return ItemData.TitleFormatted; }
        }

        public void SetShiftingMode(bool enabled)
        {
        }

        public void SetChecked(bool isChecked)
        {
            ItemData.SetChecked(isChecked);
        }
    }
}

namespace Android.Support.Percent
{
    public class PercentRelativeLayout : RelativeLayout
    {
        public PercentRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Support.Constraints
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Animation
{
    public interface ITimeInterpolator : Runtime.IJavaObject
    {
    }

    public abstract class Animator : Java.Lang.Object
    {
        public event EventHandler AnimationStart;

        public event EventHandler AnimationEnd;

        public abstract void Start();

        internal void Run()
        {
            AnimationStart?.Invoke(this, EventArgs.Empty);
            UiThread.Post(() => AnimationEnd?.Invoke(this, EventArgs.Empty));
        }
    }

    public class ValueAnimator : Animator
    {
        public long Duration { get; private set; }

        public ValueAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void SetInterpolator(ITimeInterpolator value)
        {
        }

        /// <summary>Nothing moves: the animation ends on the next turn of the UI queue.</summary>
        public override void Start()
        {
            Run();
        }

        public void Reverse()
        {
            Run();
        }
    }

    /// <summary>Sets the property to its last value when it ends (only "progress" on a ProgressBar, "alpha" on a view).</summary>
    public class ObjectAnimator : ValueAnimator
    {
        ObjectAnimator(Java.Lang.Object target, string propertyName, float last)
        {
            AnimationEnd += (sender, e) =>
            {
                var progress = target as ProgressBar;
                if (progress != null && propertyName == "progress")
                {
                    progress.Progress = (int)last;
                }
                var view = target as Views.View;
                if (view != null && propertyName == "alpha")
                {
                    view.Alpha = last;
                }
            };
        }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator(target, propertyName, values.Last());
        }

        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
        {
            return new ObjectAnimator(target, propertyName, values.Last());
        }

        public new ObjectAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }
    }
}

namespace Java.Lang
{
    public partial class Class
    {
        /// <summary>Stand-in views have no Java fields.</summary>
        public Reflect.Field GetDeclaredField(string name)
        {
            throw new NoSuchFieldException(name);
        }
    }

    public class NoSuchFieldException : ReflectiveOperationException
    {
        public NoSuchFieldException(string name) : base(name)
        {
        }
    }

    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public class Field : Object
    {
        public bool Accessible { get; set; }

        /// <summary>
        /// Empty, so no field is written, unlike Java reflection, where SetBoolean stores the value
        /// in that field of obj.
        /// </summary>
        public void SetBoolean(Object obj, bool value)
        {
        }
    }
}
