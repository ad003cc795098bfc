/*
 * Builds the small strings attached to analytics records: a UTC timestamp, a status label from an
 * integer index, an elapsed-milliseconds value and a device model name. The model name comes from
 * the native sysctlbyname call on the hw.machine property, and a switch maps that raw identifier
 * to a HardwareVersion name. GetStatus and GetTimeElapsedInMS share one index convention in which
 * -1 marks a timeout, and each returns a fixed marker for it instead of a normal value. The class
 * holds no instance state, so its methods can be called in any order.
 */
using System;
using System.Runtime.InteropServices;

namespace Bellalix.Services.Analytics
{
    public class AnalyticsHelper
    {
        /// <summary>
        /// Names returned by GetVersion. Unknown is the starting value, and if no case matches, the
        /// raw identifier string is returned rather than this name.
        /// </summary>
        public enum HardwareVersion
        {
            iPhone,
            iPhone3G,
            iPhone3GS,
            iPhone4,
            iPhone4S,
            iPhone5,
            iPhone5C,
            iPhone5S,
            iPhone6,
            iPhone6Plus,
            iPhone6S,
            iPhone6SPlus,
            iPod1G,
            iPod2G,
            iPod3G,
            iPod4G,
            iPod5G,
            iPod6G,
            iPad,
            iPad2,
            iPad3,
            iPad4,
            iPadAir,
            iPadAir2,
            iPadPro,
            iPadMini,
            iPadMini2,
            iPadMini3,
            iPadMini4,
            iPhoneSimulator,
            iPhone4Simulator,
            iPadSimulator,
            Unknown,
        }

        /// <summary>
        /// sysctl key whose value is the device model identifier, in the form matched below, such
        /// as "iPhone7,2".
        /// </summary>
        const string HardwareProperty = "hw.machine";

        /// <summary>
        /// Binds to the libc sysctlbyname function. The property is marshalled as an ANSI C string,
        /// and the pointer arguments pass through unchanged, so the caller allocates and reads the
        /// buffers.
        /// </summary>
        [DllImport("libc", EntryPoint = "sysctlbyname", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int sysctlbyname([MarshalAs(UnmanagedType.LPStr)] string property, IntPtr output, IntPtr oldLen, IntPtr newp, uint newlen);

        /// <summary>
        /// The pattern gives zero-padded year/month/day hour:minute:second. No culture is passed,
        /// so "/" and ":" become the current culture's date and time separators.
        /// </summary>
        public string GetCurrentTime()
        {
            return string.Format("{0:yyyy/MM/dd HH:mm:ss}", DateTime.UtcNow);
        }

        /// <summary>
        /// -1 gives "timeout", 0 gives "PRE" and 1 gives "POST". Any other index yields an empty
        /// string.
        /// </summary>
        public string GetStatus(int index)
        {
            switch (index)
            {
                case -1:
                    return "timeout";
                case 0:
                    return "PRE";
                case 1:
                    return "POST";
                default:
                    return "";
            }
        }

        /// <summary>
        /// When index is -1, returns "-1" so that timed-out records carry a marker instead of a
        /// duration.
        /// </summary>
        public string GetTimeElapsedInMS(DateTime time, int index)
        {
            if (index == -1)
            {
                return "-1";
            }

            // The current time is read with local DateTime.Now, so time must also be a local
            // timestamp. A UTC value would shift the result by the zone offset.
            var elapsed = DateTime.Now - time;

            // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so 1234.5 ms
            // gives "1234". A span above int.MaxValue ms, about 24.8 days, throws
            // OverflowException.
            return Convert.ToInt32(elapsed.TotalMilliseconds).ToString();
        }

        public string GetVersion()
        {
            // The first call passes a zero output pointer, so sysctlbyname only writes the
            // required buffer length into lenPtr.
            var lenPtr = Marshal.AllocHGlobal(sizeof(int));
            sysctlbyname(HardwareProperty, IntPtr.Zero, lenPtr, IntPtr.Zero, 0);

            // The buffer is sized to the reported length, and the second call fills it with the
            // NUL-terminated identifier.
            var hwPtr = Marshal.AllocHGlobal(Marshal.ReadInt32(lenPtr));
            sysctlbyname(HardwareProperty, hwPtr, lenPtr, IntPtr.Zero, 0);

            var val = Marshal.PtrToStringAnsi(hwPtr);
            var version = HardwareVersion.Unknown;

            // Several identifiers can map to one model. For example, "iPad2,1" through "iPad2,4"
            // all set iPad2, and "iPhone7,2" sets iPhone6.
            switch (val)
            {
                case "iPhone1,1":
                    version = HardwareVersion.iPhone;
                    break;

                case "iPhone1,2":
                    version = HardwareVersion.iPhone3G;
                    break;

                case "iPhone2,1":
                    version = HardwareVersion.iPhone3GS;
                    break;

                case "iPhone3,1":
                case "iPhone3,2":
                case "iPhone3,3":
                    version = HardwareVersion.iPhone4;
                    break;

                case "iPhone4,1":
                    version = HardwareVersion.iPhone4S;
                    break;

                case "iPhone5,1":
                case "iPhone5,2":
                    version = HardwareVersion.iPhone5;
                    break;

                case "iPhone5,3":
                case "iPhone5,4":
                    version = HardwareVersion.iPhone5C;
                    break;

                case "iPhone6,1":
                case "iPhone6,2":
                    version = HardwareVersion.iPhone5S;
                    break;

                case "iPhone7,2":
                    version = HardwareVersion.iPhone6;
                    break;

                case "iPhone7,1":
                    version = HardwareVersion.iPhone6Plus;
                    break;
                case "iPhone8,1":
                    version = HardwareVersion.iPhone6S;
                    break;
                case "iPhone8,2":
                    version = HardwareVersion.iPhone6SPlus;
                    break;

                case "iPad1,1":
                    version = HardwareVersion.iPad;
                    break;

                case "iPad2,1":
                case "iPad2,2":
                case "iPad2,3":
                case "iPad2,4":
                    version = HardwareVersion.iPad2;
                    break;

                case "iPad3,1":
                case "iPad3,2":
                case "iPad3,3":
                    version = HardwareVersion.iPad3;
                    break;

                case "iPad3,4":
                case "iPad3,5":
                case "iPad3,6":
                    version = HardwareVersion.iPad4;
                    break;

                case "iPad4,1":
                case "iPad4,2":
                case "iPad4,3":
                    version = HardwareVersion.iPadAir;
                    break;

                case "iPad5,3":
                case "iPad5,4":
                    version = HardwareVersion.iPadAir2;
                    break;

                case "iPad6,7":
                case "iPad6,8":
                    version = HardwareVersion.iPadPro;
                    break;

                case "iPad4,4":
                case "iPad4,5":
                case "iPad4,6":
                    version = HardwareVersion.iPadMini2;
                    break;

                case "iPad4,7":
                case "iPad4,8":
                case "iPad4,9":
                    version = HardwareVersion.iPadMini3;
                    break;

                case "iPad5,1":
                case "iPad5,2":
                    version = HardwareVersion.iPadMini4;
                    break;

                case "iPod1,1":
                    version = HardwareVersion.iPod1G;
                    break;

                case "iPod2,1":
                    version = HardwareVersion.iPod2G;
                    break;

                case "iPod3,1":
                    version = HardwareVersion.iPod3G;
                    break;

                case "iPod4,1":
                    version = HardwareVersion.iPod4G;
                    break;

                case "iPod5,1":
                    version = HardwareVersion.iPod5G;
                    break;

                case "iPod7,1":
                    version = HardwareVersion.iPod6G;
                    break;

                // Simulators report the host CPU architecture instead of a device identifier, so
                // these cases return "simulator" at once and skip the enum.
                case "i386":
                case "x86_64":
                    return "simulator";
            }

            // Identifiers absent from the switch come back as the raw sysctl string rather than
            // "Unknown".
            if (version == HardwareVersion.Unknown)
            {
                return val;
            }

            // ToString gives the member name, so "iPad4,7" ends as "iPadMini3".
            return version.ToString();
        }
    }
}
