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

        public FrameLayout(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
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

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public GravityFlags Gravity { get; set; }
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

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public void AddRule(LayoutRules verb)
            {
                rules[verb] = -1;
            }

            public void AddRule(LayoutRules verb, int subject)
            {
                rules[verb] = subject;
            }

            public void RemoveRule(LayoutRules verb)
            {
                rules.Remove(verb);
            }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15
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

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void ScrollTo(int x, int y)
        {
        }

        public void FullScroll(FocusSearchDirection direction)
        {
        }
    }

    public enum FocusSearchDirection
    {
        Up = 33,
        Down = 130
    }

    public enum TextViewBufferType
    {
        Normal = 0,
        Spannable = 1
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

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return new Java.Lang.String(text); }
            set { Text = value?.ToString(); }
        }

        public string Hint { get; set; }

        public Typeface Typeface { get; private set; }

        public PaintFlags PaintFlags { get; set; }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; } = ImeAction.Done;

        public InputTypes InputType { get; set; }

        public float TextSize { get; set; } = 14f;

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }

        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }

        public bool LinksClickable { get; set; }

        public int Length()
        {
            return text.Length;
        }

        public void SetText(string value, TextViewBufferType type)
        {
            Text = value;
        }

        public void SetText(Java.Lang.ICharSequence value, TextViewBufferType type)
        {
            Text = value?.ToString();
        }

        public void SetText(int resid)
        {
            Text = AppResources.GetString(resid);
        }

        public void Append(string value)
        {
            Text = text + value;
        }

        public void SetTypeface(Typeface typeface, TypefaceStyle style)
        {
            Typeface = typeface;
        }

        public void SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
        }

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }

        public void SetHintTextColor(Color color)
        {
        }

        public void SetLinkTextColor(Color color)
        {
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSize = size;
        }

        public void SetSingleLine(bool singleLine)
        {
        }

        public void SetMaxLines(int maxLines)
        {
        }

        public void SetSelection(int index)
        {
        }

        /// <summary>The keyboard's action key: raises EditorAction with the action the field asks for.</summary>
        public bool OnEditorAction(ImeAction actionCode)
        {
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

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public class KeyEvent : Java.Lang.Object
    {
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
        }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public IListAdapter Adapter { get; set; }

        public bool IsPopupShowing { get; private set; }

        public int Threshold { get; set; }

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
        public CheckedTextView(Context context) : base(context)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }

        public void Toggle()
        {
            Checked = !Checked;
        }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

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

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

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
        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId
        {
            get { return Children.OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? NoId; }
        }

        public void Check(int id)
        {
            var button = FindViewById(id) as CompoundButton;
            if (button != null)
            {
                button.Checked = true;
            }
        }

        public void ClearCheck()
        {
            foreach (var button in Children.OfType<RadioButton>())
            {
                button.Checked = false;
            }
        }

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

        public ImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public ImageView(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Graphics.Drawables.Drawable Drawable { get; private set; }

        public int ImageResource { get; private set; }

        public ScaleType ScaleType { get; set; }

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

        public void SetImageURI(Net.Uri uri)
        {
            Drawable = new Graphics.Drawables.Drawable();
        }

        public void SetColorFilter(Color color)
        {
        }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }

        public void ClearColorFilter()
        {
        }
    }

    public enum ScaleType
    {
        CenterCrop = 6,
        FitCenter = 3,
        FitXy = 1
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Max { get; set; } = 100;

        public int Progress { get; set; }

        public bool Indeterminate { get; set; }

        public Graphics.Drawables.Drawable IndeterminateDrawable { get; set; } = new Graphics.Drawables.Drawable();

        public Graphics.Drawables.Drawable ProgressDrawable { get; set; } = new Graphics.Drawables.Drawable();

        public void IncrementProgressBy(int diff)
        {
            Progress = Math.Min(Max, Math.Max(0, Progress + diff));
        }
    }

    public class AbsSeekBar : ProgressBar
    {
        public AbsSeekBar(Context context) : base(context)
        {
        }

        public AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Graphics.Drawables.Drawable Thumb { get; set; } = new Graphics.Drawables.Drawable();
    }

    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        /// <summary>The user drags the thumb to the value.</summary>
        public void Drag(int progress)
        {
            Progress = progress;
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, true));
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }

            public int Progress { get; }

            public bool FromUser { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar)
            {
                SeekBar = seekBar;
            }

            public SeekBar SeekBar { get; }
        }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context)
        {
        }

        public void SetAnchorView(View view)
        {
        }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context)
        {
        }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Value { get; set; }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public interface IOnValueChangeListener : Runtime.IJavaObject
        {
            void OnValueChange(NumberPicker picker, int oldVal, int newVal);
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public int SelectedItemPosition { get; private set; } = -1;

        public abstract IAdapter RawAdapter { get; }

        public Java.Lang.Object SelectedItem
        {
            get { return SelectedItemPosition < 0 ? null : GetItemAtPosition(SelectedItemPosition); }
        }

        public Java.Lang.Object GetItemAtPosition(int position)
        {
            return RawAdapter?.GetItem(position);
        }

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

        public class NothingSelectedEventArgs : EventArgs
        {
        }
    }

    public abstract class AbsSpinner : AdapterView
    {
        protected AbsSpinner(Context context) : base(context)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ISpinnerAdapter Adapter { get; set; }

        public override IAdapter RawAdapter
        {
            get { return Adapter; }
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IListAdapter Adapter { get; set; }

        public override IAdapter RawAdapter
        {
            get { return Adapter; }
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

        public void NotifyDataSetChanged()
        {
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

        public Context Context
        {
            get { return context; }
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
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, (IList)objects.ToList())
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, (IList)objects.ToList())
        {
        }
    }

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

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>Shown toasts are kept by the shell, which prints them with the screen.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(AppResources.GetString(resId));
        }

        public void Show()
        {
            Shell.Toasts.Add(text);
        }
    }
}
