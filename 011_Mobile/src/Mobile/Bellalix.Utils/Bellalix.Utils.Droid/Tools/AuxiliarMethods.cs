/*
 * Supplies the Android versions of shared helpers: permission and emulator checks, screen
 * orientation, time zone conversion, device and region identifiers, geographic distance, and
 * running a Task on the thread pool. Permission and orientation calls use the activity set through
 * SetActivity, so that must run first; IsGPSPermissionAllowed answers false until it does.
 */
using System;
using Android;
using Android.Content;
using Java.Util;
using Bellalix.Utils.Tools;
using System.Threading.Tasks;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.App;
using Android.OS;
using Android.Provider;
using Android.Support.V7.App;
using Android.Locations;
using Android.Content.PM;
using System.Collections.Generic;

namespace Bellalix.Utils.Droid.Tools
{
    public class AuxiliarMethods : AuxiliarMethodsBase
    {
        AppCompatActivity activity;

        public override void AskForGPSPermissions()
        {
        }

        public void SetActivity(AppCompatActivity activity)
        {
            this.activity = activity;
        }

        public override bool IsGPSPermissionAllowed()
        {
            if (activity != null){
                // Checks fine location only. CheckCallingOrSelfPermission reports Granted when
                // either the calling process or this app holds it.
                Permission isGPSPermissionAllowed = activity.CheckCallingOrSelfPermission(Manifest.Permission.AccessFineLocation);
                return isGPSPermissionAllowed == Permission.Granted;
            }
            return false;
        }

        public override bool IsRunningInSimulator()
        {
            // Treats any build whose fingerprint contains "generic" as an emulator.
            return Build.Fingerprint.Contains("generic");
        }


        public override bool IsSubclassOf(object o, Type type)
        {
            return o.GetType().IsSubclassOf(type);
        }

        public override void ParallelForEach<T>(System.Collections.Generic.IEnumerable<T> items, Action<T> a)
        {
        }

        public override void QueueUserWorkItem(Task t)
        {
            // Starts the task only if it has not been started yet, then waits for it. The
            // AggregateException from Wait is swallowed so that the task's Exception property can
            // be read afterwards. The first inner exception is then rethrown, wrapped in a
            // TaskSchedulerException, on the pool thread.
            System.Threading.ThreadPool.QueueUserWorkItem((w)=>{
                if (t.Status == TaskStatus.Created)
                {
                    t.Start();
                }
                try
                {
                    t.Wait();
                }
                catch (AggregateException)
                {
                }
                if (t.Exception != null)
                {
                    foreach (Exception e in t.Exception.InnerExceptions)
                    {
                        throw new System.Threading.Tasks.TaskSchedulerException(e);
                    }
                }
            });
        }

        public override void SetOrientation(DeviceOrientation orientation)
        {
            switch (orientation)
            {
                case DeviceOrientation.Landscape:
                    activity.RequestedOrientation = ScreenOrientation.Sensor;
                    break;
                case DeviceOrientation.LandscapeInvertida:
                    activity.RequestedOrientation = ScreenOrientation.SensorLandscape;
                    break;
                case DeviceOrientation.Portrait:
                    activity.RequestedOrientation = ScreenOrientation.Portrait;
                    break;
                default:
                    break;
            }
        }

        public override DateTime ToUTC(DateTime dateTime, string zone)
        {
            // zone must be an id known to the device's time zone data, otherwise
            // FindSystemTimeZoneById throws.
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(zone);
            DateTime result = System.TimeZoneInfo.ConvertTimeToUtc(dateTime, timeZone);
            return result;
        }

        public override string GetCountryCode()
        {
            return System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
        public override string GetDeviceId()
        {
            return Build.Serial;
        }
        public override double Distance(Plugin.Geolocator.Abstractions.Position current, Plugin.Geolocator.Abstractions.Position target)
        {
            Location loc1 = new Location("pointA");
            loc1.Latitude = current.Latitude;
            loc1.Longitude = current.Longitude;

            Location loc2 = new Location("pointB");
            loc2.Latitude = target.Latitude;
            loc2.Longitude = target.Longitude;

            // Location.DistanceTo returns meters as a float, which widens to the double result.
            // The provider names given to the two Location objects do not affect it.
            return loc1.DistanceTo(loc2);
        }
    }
}
