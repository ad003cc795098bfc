// Stands in for Android.Widget: the layouts, text views and edits (Text raising TextChanged, editor actions),
// buttons, compound buttons and radio groups (checking raises CheckedChange), spinners and list adapters
// (selecting raises ItemSelected/ItemClick), progress bars, image views (images are not decoded), toasts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Orientation Orientation { get; set; }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>
    /// Only Vertical is defined in this stub; Android's Orientation also has Horizontal, with value
    /// 0.
    /// </summary>
    public enum Orientation
    {
        Vertical = 1
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context)
        {
        }

        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class TextView : View
    {
        string text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var imeOptions = attrs?.GetAttributeValue("http://schemas.android.com/apk/res/android", "imeOptions");
            if (imeOptions != null && imeOptions.StartsWith("action"))
            {
                ImeOptions = (ImeAction)Enum.Parse(typeof(ImeAction), imeOptions.Substring(6), true);
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>Setting the text raises BeforeTextChanged, TextChanged and AfterTextChanged as typing does.</summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                var old = text;
                var now = value ?? string.Empty;
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(old), 0, old.Length, now.Length));
                text = now;
                TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(now), 0, old.Length, now.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannableString(now)));
            }
        }

        public string Hint { get; set; }

        public Typeface Typeface { get; private set; }

        public PaintFlags PaintFlags { get; set; }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; } = ImeAction.Done;

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }

        /// <summary>
        /// The style argument is ignored in this stub, whereas Android applies it and derives a
        /// bold or italic face from the typeface.
        /// </summary>
        public void SetTypeface(Typeface typeface, TypefaceStyle style)
        {
            Typeface = typeface;
        }

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }

        /// <summary>
        /// The body is empty here, so the link color is not kept; Android uses it to draw links in
        /// the text.
        /// </summary>
        public void SetLinkTextColor(Color color)
        {
        }

        /// <summary>The keyboard's action key: raises EditorAction with the action the field asks for.</summary>
        public bool OnEditorAction(ImeAction actionCode)
        {
            // Unlike Android, where an unhandled action such as Next or Done falls back to a
            // default like moving focus, this stub only raises EditorAction and returns false when
            // no handler is attached.
            var args = new EditorActionEventArgs(true, actionCode, null);
            EditorAction?.Invoke(this, args);
            return EditorAction != null && args.Handled;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
        }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public IListAdapter Adapter { get; set; }

        public bool IsPopupShowing { get; private set; }

        public void ShowDropDown()
        {
            IsPopupShowing = true;
        }

        public void DismissDropDown()
        {
            IsPopupShowing = false;
        }

        /// <summary>Taps the suggestion at the position, as a user tapping the drop-down does.</summary>
        public void PerformItemClick(int position)
        {
            var view = Adapter?.GetView(position, null, null);
            // Android replaces the field's text with the chosen item when a suggestion is tapped;
            // this stub leaves Text unchanged and passes no parent view.
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, view, position, position));
            IsPopupShowing = false;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.OnChildChecked(this, value);
            }
        }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        internal override void OnClicking()
        {
            Toggle();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal void OnChildChecked(CompoundButton child, bool isChecked)
        {
            if (!isChecked)
            {
                return;
            }
            foreach (var other in Children.OfType<RadioButton>().Where(r => r != child))
            {
                other.Checked = false;
            }
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(child.Id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Graphics.Drawables.Drawable Drawable { get; private set; }

        public int ImageResource { get; private set; }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            Drawable = new Graphics.Drawables.Drawable();
        }

        public void SetImageDrawable(Graphics.Drawables.Drawable drawable)
        {
            Drawable = drawable;
        }

        public void SetImageBitmap(Bitmap bitmap)
        {
            Drawable = bitmap == null ? null : new Graphics.Drawables.BitmapDrawable(Context?.Resources, bitmap);
        }

        /// <summary>
        /// Both overloads have empty bodies here, whereas Android tints the drawn image with the
        /// color.
        /// </summary>
        public void SetColorFilter(Color color)
        {
        }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Max { get; set; } = 100;

        /// <summary>
        /// Setting Progress directly is not clamped here, while Android keeps it within 0 and Max;
        /// in this stub only IncrementProgressBy clamps.
        /// </summary>
        public int Progress { get; set; }

        public Graphics.Drawables.Drawable IndeterminateDrawable { get; set; } = new Graphics.Drawables.Drawable();

        public Graphics.Drawables.Drawable ProgressDrawable { get; set; } = new Graphics.Drawables.Drawable();

        public void IncrementProgressBy(int diff)
        {
            Progress = Math.Min(Max, Math.Max(0, Progress + diff));
        }
    }

    public class AbsSeekBar : ProgressBar
    {
        public AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Graphics.Drawables.Drawable Thumb { get; set; } = new Graphics.Drawables.Drawable();
    }

    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context)
        {
        }

        /// <summary>
        /// The body is empty, so no anchor is kept; Android positions the controller against the
        /// given view.
        /// </summary>
        public void SetAnchorView(View view)
        {
        }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context)
        {
        }

        public interface IOnValueChangeListener : Runtime.IJavaObject
        {
            void OnValueChange(NumberPicker picker, int oldVal, int newVal);
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public int SelectedItemPosition { get; private set; } = -1;

        public abstract IAdapter RawAdapter { get; }

        public Java.Lang.Object GetItemAtPosition(int position)
        {
            return RawAdapter?.GetItem(position);
        }

        /// <summary>
        /// Every call raises ItemSelected at once, even for the position already selected, while
        /// Android's spinner reports a selection only when the position changes.
        /// </summary>
        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            var view = RawAdapter?.GetView(position, null, this);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public abstract class AbsSpinner : AdapterView
    {
        ISpinnerAdapter adapter;

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>Setting an adapter with items selects the first at the next layout, as Android does, unless the app
        /// selects one before.</summary>
        public ISpinnerAdapter Adapter
        {
            get
            {
                return adapter;
            }
            set
            {
                adapter = value;
                var selected = SelectedItemPosition;
                UiThread.Post(() =>
                {
                    if (adapter == value && value?.Count > 0 && SelectedItemPosition == selected)
                    {
                        SetSelection(0);
                    }
                });
            }
        }

        public override IAdapter RawAdapter
        {
            get { return Adapter; }
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public interface IAdapter : Runtime.IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent);
        }
    }

    /// <summary>Items shown in a TextView (the layout's root, or the view with the given text view id).</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly int textViewResourceId;
        readonly List<object> items;
        int dropDownResource;

        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            items = objects.Cast<object>().ToList();
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            var item = items[position];
            return item as Java.Lang.Object ?? new Java.Lang.String(item?.ToString());
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public virtual int GetPosition(Java.Lang.Object item)
        {
            // Items are matched by their ToString text rather than by Equals, as Android's
            // ArrayAdapter does, so distinct items with the same text give the first one's index;
            // -1 when none matches.
            return items.FindIndex(i => Equals(i?.ToString(), item?.ToString()));
        }

        public void SetDropDownViewResource(int resource)
        {
            dropDownResource = resource;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return Bind(resource, position, parent);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return Bind(dropDownResource == 0 ? resource : dropDownResource, position, parent);
        }

        View Bind(int layout, int position, ViewGroup parent)
        {
            var view = LayoutInflater.From(context).Inflate(layout, parent, false);
            // With no text view id, a layout whose root is not a TextView falls back to its first
            // TextView descendant, whereas Android throws in that case.
            var text = (textViewResourceId == 0 ? view : view.FindViewById(textViewResourceId)) as TextView ?? view.Descendants().OfType<TextView>().FirstOrDefault();
            if (text != null)
            {
                text.Text = items[position]?.ToString();
            }
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, (IList)objects.ToList())
        {
        }
    }

    /// <summary>
    /// Every RemoteViews method has an empty body, so nothing set on it is kept; Android records
    /// each action to apply to the layout.
    /// </summary>
    public class RemoteViews : Java.Lang.Object
    {
        public RemoteViews(string packageName, int layoutId)
        {
        }

        public void SetImageViewBitmap(int viewId, Bitmap bitmap)
        {
        }

        public void SetViewVisibility(int viewId, ViewStates visibility)
        {
        }

        public void SetTextViewText(int viewId, string text)
        {
        }

        public void SetImageViewResource(int viewId, int srcId)
        {
        }
    }

    /// <summary>
    /// Only Short is defined in this stub; Android also has Long, with value 1.
    /// </summary>
    public enum ToastLength
    {
        Short = 0
    }

    /// <summary>Shown toasts are kept by the shell, which prints them with the screen.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The context and duration are ignored in this stub.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Shell.Toasts.Add(text);
        }
    }
}
