// Stands in for Xamarin.Android's runtime glue (Android.Runtime) and Android.Util: the Java object interface,
// the resource id fix-up hook called by the designer, the binding attributes, display metrics and Base64.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Empty here; in Xamarin.Android it rewrites the resource ids of referenced libraries to
        /// the app's final values.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
        {
            return (T)instance;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string ns, string name);
    }

    /// <summary>The attributes of one element of a layout XML file, by qualified name ("android:text").</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public XmlAttributeSet(IDictionary<string, string> values)
        {
            Values = values;
        }

        public IDictionary<string, string> Values { get; }

        public string GetAttributeValue(string ns, string name)
        {
            string value;
            var prefix = ns == null ? string.Empty : ns.EndsWith("android") ? "android:" : "app:";
            return Values.TryGetValue(prefix + name, out value) ? value : null;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;

        public float Density { get; set; } = 3f;
    }

    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException()
        {
        }

        public AndroidException(string message) : base(message)
        {
        }
    }

    public enum LogPriority
    {
        Debug = 3
    }

    [Flags]
    public enum Base64Flags
    {
        NoWrap = 2
    }

    public static class Base64
    {
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            // The flags are ignored and no line breaks are ever inserted, as with NoWrap;
            // Android's default flags wrap the output at 76 characters.
            return Convert.ToBase64String(input);
        }
    }
}
