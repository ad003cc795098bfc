// Stands in for the Java class library as Xamarin.Android binds it (Java.Lang, Java.IO, Java.Util, Java.Text):
// Java.Lang.Object as the base of bound types, Runnable, the exceptions the code catches, File on the host file system.
using System;
using System.IO;

namespace Java.Lang
{
    /// <summary>
    /// Gives bound Java types plain managed bodies: no object has a JNI peer, the exceptions are
    /// ordinary .NET exceptions, and files and the locale come from the host.
    /// </summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        public Object()
        {
        }

        public IntPtr Handle
        {
            // This is always IntPtr.Zero, where Xamarin.Android returns the peer's JNI handle.
            get { return IntPtr.Zero; }
        }

        public Class Class
        {
            get { return new Class(GetType()); }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value)
        {
            return new String(value);
        }

        public static explicit operator int(Object value)
        {
            return int.Parse(value.ToString());
        }

        public static explicit operator string(Object value)
        {
            return value?.ToString();
        }
    }

    public partial class Class : Object
    {
        public Class(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence, System.Collections.Generic.IEnumerable<char>
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public System.Collections.Generic.IEnumerator<char> GetEnumerator()
        {
            return value.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return value.GetEnumerator();
        }

        public override string ToString()
        {
            return value;
        }
    }

    public interface IRunnable : Android.Runtime.IJavaObject
    {
        void Run();
    }

    public sealed class Runnable : Object, IRunnable
    {
        readonly Action action;

        public Runnable(Action action)
        {
            this.action = action;
        }

        public void Run()
        {
            action();
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public void PrintStackTrace()
        {
            Console.Error.WriteLine(this);
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class InterruptedException : Exception
    {
    }

    public class AssertionError : Throwable
    {
    }

    public sealed class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime()
        {
            return runtime;
        }

        public long MaxMemory()
        {
            // These figures are fixed whatever the host has: max is 512 MB and free is 256 MB, and
            // total is the managed heap plus that 256 MB. Java reports its own heap.
            return 512L * 1024 * 1024;
        }

        public long TotalMemory()
        {
            return GC.GetTotalMemory(false) + FreeMemory();
        }

        public long FreeMemory()
        {
            return 256L * 1024 * 1024;
        }
    }

    public sealed class Thread : Object
    {
        public static void Sleep(long milliseconds)
        {
            System.Threading.Thread.Sleep((int)milliseconds);
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException()
        {
        }
    }

    public class FileNotFoundException : IOException
    {
    }

    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string child) : this(parent.Path, child)
        {
        }

        public File(string parent, string child) : this(parent.TrimEnd('/') + "/" + child.TrimStart('/'))
        {
        }

        public string Path { get; }

        public string AbsolutePath
        {
            get { return System.IO.Path.GetFullPath(Path); }
        }

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        public bool Mkdirs()
        {
            if (Directory.Exists(Path))
            {
                return false;
            }
            // A path that names an existing file makes CreateDirectory throw here, where Java's
            // mkdirs returns false.
            Directory.CreateDirectory(Path);
            return true;
        }

        public override string ToString()
        {
            return Path;
        }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream stream;

        public FileOutputStream(File file)
        {
            // A missing directory or denied access throws the .NET exception here, not
            // Java.IO.FileNotFoundException as in Java, so catch blocks written for Java types
            // miss it.
            stream = new FileStream(file.Path, FileMode.Create);
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo culture;

        Locale(System.Globalization.CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale Default
        {
            get { return new Locale(System.Globalization.CultureInfo.CurrentCulture); }
        }

        public override string ToString()
        {
            var name = string.IsNullOrEmpty(culture.Name) ? "en-US" : culture.Name;
            return name.Replace("-", "_");
        }
    }
}

namespace Java.Util
{
    public static class Arrays
    {
        public static bool Equals(int[] a, int[] a2)
        {
            return a == a2 || (a != null && a2 != null && System.Linq.Enumerable.SequenceEqual(a, a2));
        }
    }
}

namespace Java.Text
{
    public class NumberFormat : Java.Lang.Object
    {
        public static NumberFormat CurrencyInstance
        {
            get { return new DecimalFormat(); }
        }
    }

    public class DecimalFormat : NumberFormat
    {
        public DecimalFormatSymbols DecimalFormatSymbols
        {
            get { return new DecimalFormatSymbols(); }
        }
    }

    public class DecimalFormatSymbols : Java.Lang.Object
    {
        public char DecimalSeparator
        {
            get { return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]; }
        }
    }
}
