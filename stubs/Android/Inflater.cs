// Stands in for Android.Views.LayoutInflater and the framework's Android.Resource: a layout id is mapped back to its
// Resource.Layout name, Resources/layout/<name>.xml is read, each element becomes the view type of that name
// (plain names from Android.Widget/Views/Webkit, dotted names matched to a loaded type ignoring case), and
// android:id, text, hint, visibility, enabled, checked, background and the layout size are applied.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Builds real view objects from layout XML: Inflate reads the root element, Create makes each
    /// view and recurses through AddChildren, and LayoutParamsFor takes the parent's params before
    /// the size attributes overwrite them.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly string[] plainNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };
        static Dictionary<string, Type> viewTypes;

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context)
        {
            // A new inflater on every call, where Android returns the context's shared
            // system-service inflater.
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = LoadLayout(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                AddChildren(element, root);
                return root;
            }
            var view = Create(element);
            if (root == null)
            {
                return view;
            }
            var layoutParams = LayoutParamsFor(root, element);
            if (attachToRoot)
            {
                root.AddView(view, layoutParams);
                return root;
            }
            view.LayoutParameters = layoutParams;
            return view;
        }

        static XElement LoadLayout(int resource)
        {
            var framework = global::Android.Resource.Layout.Element(resource);
            return framework ?? XDocument.Load(AppResources.LayoutFile(resource)).Root;
        }

        View Create(XElement element)
        {
            var attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToDictionary(Name, a => a.Value);
            var attrs = new XmlAttributeSet(attributes);
            var type = TypeFor(element.Name.LocalName == "view" ? attributes["class"] : element.Name.LocalName);
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(withAttrs != null ? withAttrs.Invoke(new object[] { Context, attrs }) : Activator.CreateInstance(type, Context));
            Apply(view, attributes);
            var group = view as ViewGroup;
            if (group != null)
            {
                AddChildren(element, group);
            }
            return view;
        }

        void AddChildren(XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "include":
                        var layout = (string)child.Attribute("layout");
                        // This inflates with attachToRoot false, so an included layout whose root
                        // is merge throws InflateException here, though Android accepts it. Of the
                        // include's own attributes, only the id is applied.
                        var included = Inflate(AppResources.GetValue("Layout", layout.Substring(layout.IndexOf('/') + 1)), parent, false);
                        var id = (string)child.Attribute(AndroidNs + "id");
                        if (id != null)
                        {
                            included.Id = AppResources.IdFor(IdName(id));
                        }
                        parent.AddView(included);
                        break;
                    // A fragment element adds neither a view nor a fragment here, and requestFocus
                    // moves no focus; Android inflates the fragment through the fragment manager.
                    case "requestFocus":
                    case "fragment":
                        break;
                    default:
                        parent.AddView(Create(child), LayoutParamsFor(parent, child));
                        break;
                }
            }
        }

        static ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XElement element)
        {
            var attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToDictionary(Name, a => a.Value);
            var layoutParams = parent.GenerateLayoutParams(new XmlAttributeSet(attributes));
            // A missing layout_width or layout_height keeps the parent's default here, where
            // Android throws because the attribute is required.
            layoutParams.Width = Dimension(attributes, "android:layout_width", layoutParams.Width);
            layoutParams.Height = Dimension(attributes, "android:layout_height", layoutParams.Height);
            return layoutParams;
        }

        static void Apply(View view, IDictionary<string, string> attributes)
        {
            string value;
            if (attributes.TryGetValue("android:id", out value))
            {
                view.Id = AppResources.IdFor(IdName(value));
            }
            if (attributes.TryGetValue("android:visibility", out value))
            {
                view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
            if (attributes.TryGetValue("android:enabled", out value))
            {
                view.Enabled = value != "false";
            }
            if (attributes.TryGetValue("android:contentDescription", out value))
            {
                view.ContentDescription = AppResources.Text(value);
            }
            if (attributes.TryGetValue("android:background", out value))
            {
                // Any background that is not a # colour becomes an empty GradientDrawable, not the
                // drawable it refers to.
                view.Background = value.StartsWith("#") ? new Graphics.Drawables.ColorDrawable(Graphics.Color.ParseColor(value)) : new Graphics.Drawables.GradientDrawable();
            }
            var textView = view as TextView;
            if (textView != null)
            {
                if (attributes.TryGetValue("android:text", out value))
                {
                    textView.Text = AppResources.Text(value);
                }
                if (attributes.TryGetValue("android:hint", out value))
                {
                    textView.Hint = AppResources.Text(value);
                }
            }
            if (attributes.TryGetValue("android:checked", out value))
            {
                var compound = view as CompoundButton;
                if (compound != null)
                {
                    compound.Checked = value == "true";
                }
                var checkedText = view as CheckedTextView;
                if (checkedText != null)
                {
                    checkedText.Checked = value == "true";
                }
            }
        }

        static string Name(XAttribute attribute)
        {
            var ns = attribute.Name.Namespace;
            var prefix = ns == AndroidNs ? "android:" : ns == XNamespace.None ? string.Empty : "app:";
            return prefix + attribute.Name.LocalName;
        }

        static string IdName(string value)
        {
            return value.Substring(value.IndexOf('/') + 1);
        }

        static int Dimension(IDictionary<string, string> attributes, string name, int defaultValue)
        {
            string value;
            if (!attributes.TryGetValue(name, out value))
            {
                return defaultValue;
            }
            if (value == "match_parent" || value == "fill_parent")
            {
                return ViewGroup.LayoutParams.MatchParent;
            }
            if (value == "wrap_content")
            {
                return ViewGroup.LayoutParams.WrapContent;
            }
            float number;
            var digits = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            if (!float.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return defaultValue;
            }
            // Every unit but px is scaled by density, so sp, pt, in and mm all count as dp. The
            // result is truncated, not rounded: 10.5dp at density 1 gives 10 here and 11 on
            // Android.
            return (int)(value.EndsWith("px") ? number : number * Android.App.Application.Context.Resources.DisplayMetrics.Density);
        }

        /// <summary>The view type for an element name: "TextView" -> Android.Widget.TextView, "android.support.v7.widget.RecyclerView" -> Android.Support.V7.Widget.RecyclerView.</summary>
        public static Type TypeFor(string elementName)
        {
            lock (plainNamespaces)
            {
                Type type;
                for (var attempt = 0; attempt < 2; attempt++)
                {
                    if (viewTypes == null || attempt == 1)
                    {
                        viewTypes = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types).Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.FullName != null).GroupBy(t => t.FullName.Replace('+', '.').ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
                    }
                    var names = elementName.Contains('.') ? new[] { elementName.Replace("android.support.constraint.", "android.support.constraints.") } : plainNamespaces.Select(n => n + "." + elementName);
                    foreach (var name in names)
                    {
                        if (viewTypes.TryGetValue(name.ToLowerInvariant(), out type))
                        {
                            return type;
                        }
                    }
                }
                throw new InflateException("Binary XML file: Error inflating class " + elementName);
            }
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }
    }
}

namespace Android
{
    /// <summary>The framework's own resources (android.R): the spinner/list item layouts, a TextView with id text1.</summary>
    public sealed class Resource
    {
        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;

            internal static XElement Element(int id)
            {
                if (id != SimpleListItem1 && id != SimpleSpinnerItem && id != SimpleSpinnerDropDownItem)
                {
                    return null;
                }
                XNamespace android = "http://schemas.android.com/apk/res/android";
                return new XElement(id == SimpleSpinnerDropDownItem ? "CheckedTextView" : "TextView", new XAttribute(XNamespace.Xmlns + "android", android.NamespaceName), new XAttribute(android + "id", "@android:id/text1"));
            }
        }
    }
}
