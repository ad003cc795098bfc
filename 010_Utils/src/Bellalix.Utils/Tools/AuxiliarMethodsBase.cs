/*
 * Base for platform helper services behind IAuxiliarMethods. Subclasses supply every abstract
 * operation: simulator and GPS permission checks, background work, time-zone conversion, device
 * and country ids, and distance between positions.
 */
namespace Bellalix.Utils.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Plugin.Geolocator.Abstractions;

    public abstract class AuxiliarMethodsBase : IAuxiliarMethods
    {
        public string CurrentVersion { get; set; }

        public abstract bool IsSubclassOf(object o, Type type);
        public abstract void ParallelForEach<T>(IEnumerable<T> items, Action<T> a);
        public abstract bool IsRunningInSimulator();
        public abstract bool IsGPSPermissionAllowed();
        public abstract void AskForGPSPermissions();
        public abstract void QueueUserWorkItem(Task t);
        public abstract DateTime ToUTC(DateTime dateTime, string zone);
        public abstract string GetCountryCode();
        public abstract string GetDeviceId();
        public abstract double Distance(Position current, Position target); 

        /// <summary>
        /// Does nothing by default. Subclasses that can control orientation override it.
        /// </summary>
        public virtual void SetOrientation(DeviceOrientation orientation)
        {
        }
    }
}
