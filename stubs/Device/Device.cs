// Stands in for an Android phone: it starts the app as Android does (the [Application] class, then the MainLauncher
// activity through its lifecycle), shows the screen as text and delivers taps, typing, links, picked pictures and the
// back key.
// Everything runs on the caller's thread, which becomes the app's UI thread.
using System;
using System.Collections.Generic;
using System.IO;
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
        readonly HashSet<Intent> printed = new HashSet<Intent>();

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
            printed.Clear();
            // The app's own files folder (MyDocuments on Android) lives in the phone's data folder.
            var data = Environment.GetEnvironmentVariable("SELVAVIK_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelvaVik");
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Directory.CreateDirectory(Path.Combine(data, "files")).FullName);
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
            foreach (var intent in Shell.StartedActivities.Where(printed.Add))
            {
                text.AppendLine("-- started: " + Describe(intent));
            }
            return text.ToString();
        }

        /// <summary>The topmost view with that id name a user can see (shown, not fully transparent; dialogs first), or null.
        /// "parentId/childId" names the view inside its parent, for views that share an id.</summary>
        public View Find(string id)
        {
            return Shell.Windows.Reverse().Select(w => Find(w, id)).FirstOrDefault(v => v != null);
        }

        public T Find<T>(string id) where T : View
        {
            return Find(id) as T;
        }

        /// <summary>Taps the view: it, or the nearest ancestor that takes touches, gets the touch (Down, Up) or the click.</summary>
        public void Tap(string id)
        {
            TapView(Touched(Require(id)));
            WaitIdle();
        }

        /// <summary>Taps item n of a list: a RecyclerView row (or the view with viewId inside it), a spinner entry, a
        /// suggestion, a bottom navigation item. A pull-to-refresh container stands for the list in it.</summary>
        public void TapItem(string id, int n, string viewId = null)
        {
            var view = ListIn(Require(id));
            var recycler = view as RecyclerView;
            var autoComplete = view as AutoCompleteTextView;
            var adapterView = view as AdapterView;
            var navigation = view as BottomNavigationView;
            if (recycler != null)
            {
                var holder = recycler.FindViewHolderForAdapterPosition(n) ?? throw new InvalidOperationException(id + " has no item " + n + " (" + recycler.Holders.Count + " items)");
                var inside = viewId == null ? null : Find(holder.ItemView, viewId) ?? throw new InvalidOperationException("item " + n + " of " + id + " shows no " + viewId);
                TapView(inside != null ? Touched(inside) : holder.ItemView.Descendants().FirstOrDefault(v => v.HasOnClickListeners || v.HasTouchListeners) ?? holder.ItemView);
            }
            else if (viewId != null)
            {
                throw new InvalidOperationException("the items of " + id + " hold no views");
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
            var recycler = ListIn(Require(id)) as RecyclerView ?? throw new InvalidOperationException(id + " is not a list");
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

        /// <summary>Answers the app's pending request for a picture with the file, through the activity's result.</summary>
        public void Pick(string file)
        {
            UiThread.Enter();
            var request = (Activity == null ? null : Shell.PendingRequest) ?? throw new InvalidOperationException("the app is not asking for a file");
            if (!File.Exists(file))
            {
                throw new InvalidOperationException("no file " + file);
            }
            Shell.PendingRequest = null;
            Activity.PerformActivityResult(request, Result.Ok, new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(file)))));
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

        /// <summary>The last view a user can see with the id path's last id, inside views with the ids before it.</summary>
        static View Find(View root, string id)
        {
            IEnumerable<View> scope = new[] { root };
            foreach (var value in id.Split('/').Select(name => AppResources.GetValue("Id", name)))
            {
                scope = scope.SelectMany(v => v.Descendants()).Where(v => value != 0 && v.Id == value && Seen(v)).ToList();
            }
            return scope.LastOrDefault();
        }

        /// <summary>The view, or the nearest ancestor that takes touches.</summary>
        static View Touched(View view)
        {
            while (!TakesTouch(view) && view.Parent is View)
            {
                view = (View)view.Parent;
            }
            return view;
        }

        static View ListIn(View view)
        {
            return view is Android.Support.V4.Widget.SwipeRefreshLayout ? view.Descendants().OfType<RecyclerView>().FirstOrDefault() ?? view : view;
        }

        /// <summary>An intent handed to another app: action, data, type, package, text, recipients, and the intent a chooser wraps.</summary>
        static string Describe(Intent intent)
        {
            var text = intent.Extras?.GetString(Intent.ExtraText);
            var to = intent.Extras?.GetStringArray(Intent.ExtraEmail);
            var wrapped = intent.Extras?.GetParcelable(Intent.ExtraIntent) as Intent;
            return intent + (text == null ? string.Empty : " text=\"" + text + "\"") + (to == null ? string.Empty : " to=" + string.Join(",", to)) + (wrapped == null ? string.Empty : " wraps " + Describe(wrapped));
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
            var web = view as Android.Webkit.WebView;
            if (web?.Url != null)
            {
                text.Append(" url=").Append(web.Url);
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
            var suggestions = view as AutoCompleteTextView;
            for (var index = 0; suggestions != null && suggestions.IsPopupShowing && index < suggestions.Adapter.Count; index++)
            {
                text.Append(' ', depth * 2 + 2).Append("[" + index + "] \"" + suggestions.Adapter.GetItem(index) + "\"").AppendLine();
            }
            var group = view as ViewGroup;
            for (var index = 0; group != null && index < group.ChildCount; index++)
            {
                Print(group.GetChildAt(index), depth + 1, view is RecyclerView ? "[" + index + "] " : null, text);
            }
        }
    }
}
