/*
 * Gathers device and platform helpers behind one interface: app version, device id, simulator
 * check, GPS permission, country code, UTC conversion for a named zone, distance between two
 * Geolocator positions, type checks, and background or parallel work. DeviceOrientation lists the
 * orientations that SetOrientation can request and that ISupportOrientation reports.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Bellalix.Utils.Tools
{
    public enum DeviceOrientation{
        Undefined,
        Landscape,
        Portrait,
        LandscapeInvertida
    }

    public interface IAuxiliarMethods
    {
        string CurrentVersion {
            get;
            set;
        }

        bool IsSubclassOf(object o, Type type);
        string GetDeviceId();
        void ParallelForEach<T>(IEnumerable<T> items, Action<T> a);
        void SetOrientation(DeviceOrientation orientation);
        bool IsRunningInSimulator();
        bool IsGPSPermissionAllowed();
        void AskForGPSPermissions();
        void QueueUserWorkItem(Task t);
        DateTime ToUTC(DateTime dateTime, string zone);
        string GetCountryCode();
        double Distance(Position current, Position target);
    }
}
