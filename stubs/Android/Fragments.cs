// Stands in for the support library's fragments (Android.Support.V4.App) and AppCompat (Android.Support.V7.App):
// FragmentActivity/AppCompatActivity, Fragment and its lifecycle, FragmentManager with a back stack and
// FragmentTransaction committed synchronously on the UI thread (queued when committed from another thread),
// AlertDialog shown as a window of its own that the shell prints and taps.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager fragmentManager;

        public FragmentManager SupportFragmentManager
        {
            get { return fragmentManager ?? (fragmentManager = new FragmentManager(this, null)); }
        }

        /// <summary>Pops the back stack when it holds a transaction, otherwise finishes the activity.</summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                Finish();
            }
        }

        internal override void DispatchFragments(int state)
        {
            SupportFragmentManager.MoveTo(state);
        }
    }

    public class Fragment : Java.Lang.Object
    {
        FragmentManager childManager;

        public Fragment()
        {
        }

        public FragmentActivity Activity { get; internal set; }

        public Context Context
        {
            get { return Activity; }
        }

        public Views.View View { get; internal set; }

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ChildFragmentManager
        {
            get { return childManager ?? (childManager = new FragmentManager(Activity, this)); }
        }

        public int Id { get; internal set; }

        public string Tag { get; internal set; }

        public bool IsAdded { get; internal set; }

        public bool IsResumed { get; internal set; }

        public bool IsRemoving { get; internal set; }

        public Fragment TargetFragment { get; private set; }

        public int TargetRequestCode { get; private set; }

        internal bool Created { get; set; }

        internal bool Started { get; set; }

        internal FragmentManager ChildManagerIfAny
        {
            get { return childManager; }
        }

        public void SetTargetFragment(Fragment fragment, int requestCode)
        {
            TargetFragment = fragment;
            TargetRequestCode = requestCode;
        }

        public void StartActivity(Intent intent)
        {
            (Activity ?? Application.Context).StartActivity(intent);
        }

        /// <summary>The other app (a picture picker) answers when the host says (the device's pick), through the activity's result.</summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Shell.StartedActivities.Add(intent);
            Shell.PendingRequest = requestCode;
        }

        public virtual Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnViewCreated(Views.View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Nothing here calls OnCreateAnimation, so an override has no effect, unlike the support
        /// library, which plays the animation it returns when the fragment enters or leaves.
        /// </summary>
        public virtual Views.Animations.Animation OnCreateAnimation(int transit, bool enter, int nextAnim)
        {
            return null;
        }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;
        const int Created = 1;
        const int Started = 2;
        const int Resumed = 3;
        readonly FragmentActivity activity;
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        int state;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            Parent = parent;
            state = parent == null ? Created : parent.IsResumed ? Resumed : parent.Started ? Started : Created;
        }

        internal Fragment Parent { get; }

        public int BackStackEntryCount
        {
            get { return backStack.Count; }
        }

        public IList<Fragment> Fragments
        {
            get { return added.ToList(); }
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public Fragment FindFragmentById(int id)
        {
            return added.LastOrDefault(f => f.Id == id) ?? added.LastOrDefault(f => f.View != null && f.View.Id == id);
        }

        public void PopBackStack()
        {
            UiThread.Post(() => PopBackStackImmediate());
        }

        /// <summary>Pops down to the transaction named (with PopBackStackInclusive, that one too); a null name pops the top one, or all when inclusive.</summary>
        public void PopBackStack(string name, int flags)
        {
            UiThread.Run(() =>
            {
                if (name == null)
                {
                    do
                    {
                        PopBackStackImmediate();
                    }
                    while ((flags & PopBackStackInclusive) != 0 && backStack.Count > 0);
                    return;
                }
                var index = backStack.FindLastIndex(t => t.Name == name);
                if (index < 0)
                {
                    return;
                }
                var keep = (flags & PopBackStackInclusive) != 0 ? index : index + 1;
                while (backStack.Count > keep)
                {
                    PopBackStackImmediate();
                }
            });
        }

        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            var transaction = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            transaction.Reverse();
            return true;
        }

        /// <summary>Runs the transaction; a child manager keeps it until its parent fragment has its view.</summary>
        internal void Execute(FragmentTransaction transaction)
        {
            if (Parent != null && Parent.View == null)
            {
                pending.Add(transaction);
                return;
            }
            transaction.Run();
            if (transaction.Name != null || transaction.AddedToBackStack)
            {
                backStack.Add(transaction);
            }
        }

        internal void Add(Fragment fragment, int containerId, string tag)
        {
            if (added.Contains(fragment))
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }
            fragment.FragmentManager = this;
            fragment.Activity = activity;
            fragment.Id = containerId;
            fragment.Tag = tag ?? fragment.Tag;
            fragment.IsAdded = true;
            fragment.IsRemoving = false;
            added.Add(fragment);
            // Only the Created flag is set here: no OnAttach, OnCreate or OnActivityCreated runs,
            // whereas the support library calls these on an added fragment before OnCreateView.
            if (!fragment.Created)
            {
                fragment.Created = true;
            }
            CreateView(fragment);
            Bring(fragment, state);
        }

        internal void Remove(Fragment fragment, bool keepInstance)
        {
            if (!added.Remove(fragment))
            {
                return;
            }
            fragment.IsRemoving = true;
            Bring(fragment, Created);
            if (fragment.View != null)
            {
                fragment.ChildManagerIfAny?.DestroyAll();
                fragment.OnDestroyView();
                (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View);
                fragment.View = null;
            }
            fragment.IsAdded = false;
            if (!keepInstance)
            {
                fragment.Created = false;
                fragment.OnDestroy();
            }
        }

        internal List<Fragment> InContainer(int containerId)
        {
            return added.Where(f => f.Id == containerId).ToList();
        }

        /// <summary>The host moved (created/started/resumed): the added fragments follow it.</summary>
        internal void MoveTo(int newState)
        {
            state = newState;
            foreach (var fragment in added.ToList())
            {
                Bring(fragment, newState);
            }
            if (newState == 0)
            {
                DestroyAll();
            }
        }

        void DestroyAll()
        {
            foreach (var fragment in added.ToList())
            {
                Remove(fragment, false);
            }
            backStack.Clear();
        }

        void CreateView(Fragment fragment)
        {
            ViewGroup container = null;
            if (fragment.Id != 0)
            {
                var root = Parent == null ? activity.ContentFrame : Parent.View;
                container = root?.FindViewById(fragment.Id) as ViewGroup;
                if (container == null)
                {
                    throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + fragment.Id.ToString("x") + " (" + AppResources.GetName("Id", fragment.Id) + ") for fragment " + fragment.GetType().Name);
                }
            }
            var view = fragment.OnCreateView(new LayoutInflater(activity), container, null);
            fragment.View = view;
            if (view != null)
            {
                if (container != null)
                {
                    container.AddView(view);
                }
                fragment.OnViewCreated(view, null);
            }
            var children = fragment.ChildManagerIfAny;
            if (children != null && view != null)
            {
                foreach (var transaction in children.pending.ToList())
                {
                    children.pending.Remove(transaction);
                    children.Execute(transaction);
                }
            }
        }

        static void Bring(Fragment fragment, int target)
        {
            if (target >= Started && !fragment.Started)
            {
                fragment.Started = true;
                fragment.OnStart();
            }
            if (target >= Resumed && !fragment.IsResumed)
            {
                fragment.IsResumed = true;
                fragment.OnResume();
            }
            if (target < Resumed && fragment.IsResumed)
            {
                fragment.IsResumed = false;
                fragment.OnPause();
            }
            if (target < Started && fragment.Started)
            {
                fragment.Started = false;
                fragment.OnStop();
            }
            fragment.ChildManagerIfAny?.MoveTo(target);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Op> ops = new List<Op>();
        bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        internal string Name { get; private set; }

        internal bool AddedToBackStack { get; private set; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return Add(containerViewId, fragment, null);
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            return Op(OpKind.Add, containerViewId, fragment, tag);
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            return Replace(containerViewId, fragment, null);
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            return Op(OpKind.Replace, containerViewId, fragment, tag);
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            return Op(OpKind.Remove, 0, fragment, null);
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            Name = name;
            return this;
        }

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            // All four animation ids are ignored, so no transition plays, unlike the support
            // library, which runs these animations as the transaction's fragments enter, exit and
            // pop.
            return this;
        }

        public int Commit()
        {
            // No saved-state check is made, so Commit never throws after the activity saved its
            // state, unlike the support library, where only CommitAllowingStateLoss is allowed
            // then.
            return CommitAllowingStateLoss();
        }

        /// <summary>Runs the transaction now on the UI thread (queued when called from another thread).</summary>
        public int CommitAllowingStateLoss()
        {
            if (committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }
            committed = true;
            UiThread.Post(() => manager.Execute(this));
            return AddedToBackStack ? manager.BackStackEntryCount : -1;
        }

        internal void Run()
        {
            foreach (var op in ops)
            {
                switch (op.Kind)
                {
                    case OpKind.Add:
                        manager.Add(op.Fragment, op.ContainerId, op.Tag);
                        break;
                    case OpKind.Replace:
                        op.Replaced = manager.InContainer(op.ContainerId).Where(f => f != op.Fragment).ToList();
                        foreach (var old in op.Replaced)
                        {
                            manager.Remove(old, AddedToBackStack);
                        }
                        if (!op.Fragment.IsAdded)
                        {
                            manager.Add(op.Fragment, op.ContainerId, op.Tag);
                        }
                        break;
                    case OpKind.Remove:
                        op.ContainerId = op.Fragment.Id;
                        manager.Remove(op.Fragment, AddedToBackStack);
                        break;
                }
            }
        }

        internal void Reverse()
        {
            foreach (var op in Enumerable.Reverse(ops))
            {
                switch (op.Kind)
                {
                    case OpKind.Add:
                        manager.Remove(op.Fragment, false);
                        break;
                    case OpKind.Replace:
                        manager.Remove(op.Fragment, false);
                        foreach (var old in op.Replaced)
                        {
                            manager.Add(old, op.ContainerId, old.Tag);
                        }
                        break;
                    case OpKind.Remove:
                        manager.Add(op.Fragment, op.ContainerId, op.Fragment.Tag);
                        break;
                }
            }
        }

        FragmentTransaction Op(OpKind kind, int containerId, Fragment fragment, string tag)
        {
            ops.Add(new Op { Kind = kind, ContainerId = containerId, Fragment = fragment, Tag = tag });
            return this;
        }
    }

    enum OpKind
    {
        Add,
        Replace,
        Remove
    }

    sealed class Op
    {
        public OpKind Kind;
        public int ContainerId;
        public Fragment Fragment;
        public string Tag;
        public List<Fragment> Replaced = new List<Fragment>();
    }

    public abstract class FragmentPagerAdapter : V4.View.PagerAdapter
    {
        /// <summary>
        /// The manager is not kept, and nothing here adds, attaches or detaches page fragments,
        /// unlike the support library's adapter, which uses fm to manage the fragments GetItem
        /// returns.
        /// </summary>
        protected FragmentPagerAdapter(FragmentManager fm)
        {
        }

        public abstract Fragment GetItem(int position);
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            /// <summary>
            /// Every setter ignores its argument and Build returns a bare Notification, unlike the
            /// support library, where the icon, custom big content view and ongoing flag end up in
            /// the built notification.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetCustomBigContentView(RemoteViews contentView)
            {
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                return this;
            }

            public Notification Build()
            {
                return new Notification();
            }
        }
    }

    /// <summary>The person allows what the app asks for, once the request has come up (after the code that asked).</summary>
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray();
            // The grant comes without any prompt, unlike Android, which shows a system dialog
            // where the person can refuse and then reports Denied for that permission.
            UiThread.Post(() =>
            {
                Android.Host.Shell.GrantedPermissions.UnionWith(permissions);
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
            });
        }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionNone = -2;
        public const int PositionUnchanged = -1;

        public abstract int Count { get; }

        public virtual int GetItemPosition(Java.Lang.Object item)
        {
            return PositionUnchanged;
        }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : V4.App.FragmentActivity
    {
    }

    /// <summary>A dialog window: title, message and the buttons (ids button1 positive, button2 negative).</summary>
    public class AlertDialog : Dialog
    {
        internal AlertDialog(Builder builder)
        {
            var context = builder.Context;
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            if (builder.Title != null)
            {
                root.AddView(new TextView(context) { Id = AppResources.IdFor("alertTitle"), Text = builder.Title });
            }
            if (builder.Message != null)
            {
                root.AddView(new TextView(context) { Id = AppResources.IdFor("message"), Text = builder.Message });
            }
            AddButton(root, builder.Positive, "button1", -1);
            AddButton(root, builder.Negative, "button2", -2);
            DecorView = root;
            Cancelable = builder.Cancelable;
            CancelListener = builder.CancelListener;
        }

        void AddButton(ViewGroup root, Tuple<string, EventHandler<DialogClickEventArgs>> button, string id, int which)
        {
            if (button == null)
            {
                return;
            }
            var view = new Button(root.Context) { Id = AppResources.IdFor(id), Text = button.Item1 };
            view.Click += (sender, e) =>
            {
                button.Item2?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            };
            root.AddView(view);
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
                Context = context;
            }

            /// <summary>
            /// The theme id is ignored, unlike AppCompat, which styles the dialog with that theme.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context)
            {
            }

            internal Context Context { get; }

            internal string Title { get; private set; }

            internal string Message { get; private set; }

            internal bool Cancelable { get; private set; } = true;

            internal IDialogInterfaceOnCancelListener CancelListener { get; private set; }

            internal Tuple<string, EventHandler<DialogClickEventArgs>> Positive { get; private set; }

            internal Tuple<string, EventHandler<DialogClickEventArgs>> Negative { get; private set; }

            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                Message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                Cancelable = cancelable;
                return this;
            }

            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
            {
                CancelListener = listener;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                Positive = Tuple.Create(text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                Negative = Tuple.Create(text, handler);
                return this;
            }

            public AlertDialog Create()
            {
                return new AlertDialog(this);
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
