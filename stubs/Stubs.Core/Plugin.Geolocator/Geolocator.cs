// Stand-in for Plugin.Geolocator 4.x: no location is available unless one is set on the implementation.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        public double Accuracy { get; set; }
    }

    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        Task<Position> GetLastKnownLocationAsync();

        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }
}

namespace Plugin.Geolocator
{
    public class GeolocatorImplementation : IGeolocator
    {
        public Position Position { get; set; }

        public bool IsGeolocationAvailable
        {
            get { return Position != null; }
        }

        public bool IsGeolocationEnabled
        {
            get { return Position != null; }
        }

        public Task<Position> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Position);
        }

        /// <summary>
        /// The timeout is ignored, and the settable Position (null until set) comes back at once,
        /// where the plugin reads the device's location.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            return Task.FromResult(Position);
        }
    }

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }
}
