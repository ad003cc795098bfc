// Stands in for an Android phone: it starts the app as Android does (the [Application] class, then the MainLauncher
// activity through its lifecycle), shows the screen as text and delivers taps, typing, links and the back key.
// Everything runs on the caller's thread, which becomes the app's UI thread.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Phone
{
    public class Device
    {
        readonly Assembly app;

        /// <summary>A phone with the app installed (default: the SelvaVik.Droid assembly, resources beside it).</summary>
        public Device(Assembly app = null, string resourcesRoot = null)
        {
            this.app = app ?? Assembly.Load("SelvaVik.Droid");
            AppResources.Root = resourcesRoot ?? AppContext.BaseDirectory;
            AppResources.Register(this.app);
        }

        public Application Application { get; private set; }

        /// <summary>The activity in the foreground, null once the app is closed.</summary>
        public Activity Activity
        {
            get { return Shell.CurrentActivity; }
        }

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>Creates the Application (then OnCreate) and launches the MainLauncher activity, then waits until idle.</summary>
        public void Start()
        {
            UiThread.Enter();
            UiThread.Clear();
            Shell.Reset();
            var applicationType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
            if (applicationType != null)
            {
                var withHandle = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
                Application = (Application)(withHandle != null ? withHandle.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(applicationType));
                Application.OnCreate();
            }
            Launch(new Intent(Intent.ActionMain));
        }

        /// <summary>The visible views of every window, one a line: indentation by depth, type, #id, "text"; then new toasts.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            if (Activity == null)
            {
                text.AppendLine("(the app is closed)");
            }
            foreach (var window in Shell.Windows)
            {
                if (window != Activity?.ContentFrame)
                {
                    text.AppendLine("-- dialog --");
                }
                Print(window, 0, null, text);
            }
            foreach (var toast in Shell.Toasts)
            {
                text.AppendLine("-- toast: " + toast);
            }
            Shell.Toasts.Clear();
            return text.ToString();
        }

        /// <summary>The topmost view with that id name a user can see (shown, not fully transparent; dialogs first), or null.</summary>
        public View Find(string id)
        {
            var value = AppResources.GetValue("Id", id);
            if (value == 0)
            {
                return null;
            }
            return Shell.Windows.Reverse().Select(w => w.Descendants().LastOrDefault(v => v.Id == value && Seen(v))).FirstOrDefault(v => v != null);
        }

        public T Find<T>(string id) where T : View
        {
            return Find(id) as T;
        }

        /// <summary>Taps the view: it, or the nearest ancestor that takes touches, gets the touch (Down, Up) or the click.</summary>
        public void Tap(string id)
        {
            var view = Require(id);
            while (!TakesTouch(view) && view.Parent is View)
            {
                view = (View)view.Parent;
            }
            TapView(view);
            WaitIdle();
        }

        /// <summary>Taps item n of a list: a RecyclerView row, a spinner entry, a suggestion, a bottom navigation item.</summary>
        public void TapItem(string id, int n)
        {
            var view = Require(id);
            var recycler = view as RecyclerView;
            var autoComplete = view as AutoCompleteTextView;
            var adapterView = view as AdapterView;
            var navigation = view as BottomNavigationView;
            if (recycler != null)
            {
                var holder = recycler.FindViewHolderForAdapterPosition(n) ?? throw new InvalidOperationException(id + " has no item " + n + " (" + recycler.Holders.Count + " items)");
                TapView(holder.ItemView.Descendants().FirstOrDefault(v => v.HasOnClickListeners || v.HasTouchListeners) ?? holder.ItemView);
            }
            else if (autoComplete != null)
            {
                autoComplete.PerformItemClick(n);
            }
            else if (adapterView != null)
            {
                adapterView.SetSelection(n);
                adapterView.PerformItemClick(null, n, n);
            }
            else if (navigation != null)
            {
                TapView(navigation.Descendants().OfType<Android.Support.Design.Internal.BottomNavigationItemView>().ElementAt(n));
            }
            else
            {
                throw new InvalidOperationException(id + " is a " + view.GetType().Name + ", not a list");
            }
            WaitIdle();
        }

        /// <summary>Focuses the field and sets its text (the field raises its text-changed events).</summary>
        public void Type(string id, string text)
        {
            var field = Require(id) as TextView ?? throw new InvalidOperationException(id + " is not a text field");
            field.RequestFocus();
            field.Text = text;
            WaitIdle();
        }

        /// <summary>The keyboard's action key (search, done, go...) on the field.</summary>
        public void Enter(string id)
        {
            var field = Require(id) as TextView ?? throw new InvalidOperationException(id + " is not a text field");
            field.OnEditorAction(field.ImeOptions);
            WaitIdle();
        }

        /// <summary>Scrolls a list to its end, as a finger flinging it does (its scroll listeners hear it).</summary>
        public void Scroll(string id)
        {
            var recycler = Require(id) as RecyclerView ?? throw new InvalidOperationException(id + " is not a list");
            recycler.ScrollBy(0, recycler.Holders.Count * 200);
            WaitIdle();
        }

        /// <summary>Long-presses item from of a list and drops it at position to (lists with a drag helper).</summary>
        public void Drag(string id, int from, int to)
        {
            var recycler = Require(id) as RecyclerView;
            if (recycler?.TouchHelper == null || !recycler.TouchHelper.Drag(from, to))
            {
                throw new InvalidOperationException("the items of " + id + " cannot be dragged");
            }
            WaitIdle();
        }

        /// <summary>Pulls a list down to refresh it (the pull-to-refresh container with that id).</summary>
        public void Refresh(string id)
        {
            var layout = Require(id) as Android.Support.V4.Widget.SwipeRefreshLayout ?? throw new InvalidOperationException(id + " cannot be pulled to refresh");
            layout.PullToRefresh();
            WaitIdle();
        }

        /// <summary>A tapped link: a VIEW intent with the url as data, to the running activity (OnNewIntent) or a new one.</summary>
        public void OpenLink(string url)
        {
            UiThread.Enter();
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            if (Activity == null)
            {
                Launch(intent);
                return;
            }
            Activity.PerformPause();
            Activity.PerformNewIntent(intent);
            Activity.PerformResume();
            WaitIdle();
        }

        /// <summary>The back key: cancels a cancelable dialog, otherwise the activity handles it; a finished activity closes.</summary>
        public void Back()
        {
            UiThread.Enter();
            var dialog = Shell.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
            }
            else if (Activity != null)
            {
                Activity.OnBackPressed();
                if (Activity.IsFinishing)
                {
                    Close();
                }
            }
            WaitIdle();
        }

        /// <summary>Runs the UI queue until the app has been idle for the quiet period; false on timeout.</summary>
        public bool WaitIdle()
        {
            var idle = UiThread.WaitIdle(Timeout, Quiet);
            if (Activity != null && Activity.IsFinishing)
            {
                Close();
            }
            return idle;
        }

        void Launch(Intent intent)
        {
            var activityType = app.GetTypes().FirstOrDefault(t => !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true) ?? throw new InvalidOperationException("the app has no MainLauncher activity");
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent;
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            WaitIdle();
        }

        void Close()
        {
            var activity = Activity;
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
            Shell.CurrentActivity = null;
        }

        /// <summary>Waits (running the UI queue) until the view is on screen, as a person waits for it to appear.</summary>
        View Require(string id)
        {
            UiThread.Enter();
            var end = DateTime.UtcNow + Timeout;
            View view;
            while ((view = Find(id)) == null && DateTime.UtcNow < end)
            {
                if (UiThread.Drain() == 0)
                {
                    System.Threading.Thread.Sleep(20);
                }
            }
            if (view == null)
            {
                throw new InvalidOperationException("no visible view with id " + id);
            }
            if (!view.Enabled)
            {
                throw new InvalidOperationException(id + " is disabled");
            }
            return view;
        }

        void TapView(View view)
        {
            if (view is EditText)
            {
                view.RequestFocus();
            }
            if (view.HasTouchListeners)
            {
                view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, view.GetX(), view.GetY()));
                view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, view.GetX(), view.GetY()));
            }
            else
            {
                view.PerformClick();
            }
        }

        static bool Seen(View view)
        {
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v.Alpha <= 0)
                {
                    return false;
                }
            }
            return view.IsShown;
        }

        static bool TakesTouch(View view)
        {
            return view.HasOnClickListeners || view.HasTouchListeners || view.Clickable;
        }

        static void Print(View view, int depth, string label, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible || view.Alpha <= 0)
            {
                return;
            }
            text.Append(' ', depth * 2).Append(label).Append(view.GetType().Name);
            var id = view.Id == View.NoId ? null : AppResources.GetName("Id", view.Id);
            if (id != null)
            {
                text.Append(" #").Append(id);
            }
            var textView = view as TextView;
            if (textView != null)
            {
                text.Append(string.IsNullOrEmpty(textView.Text) ? (textView.Hint == null ? string.Empty : " <" + textView.Hint + ">") : " \"" + textView.Text + "\"");
            }
            var compound = view as CompoundButton;
            if (compound != null)
            {
                text.Append(compound.Checked ? " [x]" : " [ ]");
            }
            var item = view as Android.Support.Design.Internal.BottomNavigationItemView;
            if (item != null)
            {
                text.Append(" \"" + item.Text + "\"").Append(item.ItemData.IsChecked ? " [x]" : string.Empty);
            }
            if (view.ContentDescription != null)
            {
                text.Append(" (").Append(view.ContentDescription).Append(')');
            }
            if (!view.Enabled)
            {
                text.Append(" [disabled]");
            }
            text.AppendLine();
            var group = view as ViewGroup;
            for (var index = 0; group != null && index < group.ChildCount; index++)
            {
                Print(group.GetChildAt(index), depth + 1, view is RecyclerView ? "[" + index + "] " : null, text);
            }
        }
    }
}
