/*
 * Keeps the device position in Settings.Position and updates it from the platform geolocator. It
 * falls back to a Google lookup by country code when GPS permission is missing or geolocation is
 * off, and uses a slightly varying fixed point when running in a simulator. StartTracking
 * refreshes the position, then starts a shared timer. On each tick, OnTrackingElapsed adds a fresh
 * fix to a bounded queue and raises OnTrackingPositionUpdated with the smoothed result of
 * GetTrackedPosition. StopTracking detaches the tick handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using XLabs.Ioc;

using Plugin.Geolocator.Abstractions;

using Bellalix.Utils.Tools;
using Bellalix.Services;
using Bellalix.ServerConnection.Managers;

using System.Collections.Generic;
using System.Linq;

namespace Mivalor.Logic.GPSLogic
{
	public class GpsManager : IGpsManager
	{
        private readonly IAuxiliarMethods auxiliarMethods;
        private readonly IGoogleLocationManager googleLocationManager;
        private readonly IGeolocator geolocator;

        // Accuracy by default
        private int accuracy = 100;
        // Attempts to request position to Google
        private const int attemptsNumber = 10;

        /// <summary>
        /// The timer is resolved from the XLabs container in the constructor, not passed in like
        /// the other dependencies.
        /// </summary>
        private readonly ISharedTimer trackingTimer;
        /// <summary>
        /// Stops a second StartTracking call from creating the timer again and adding a second
        /// Elapsed handler.
        /// </summary>
        private bool trackingTimerRunning;
        private double trackingTimerInterval;

        /// <summary>
        /// Set while GetGeolocatorPosition waits for a fix, so a tick that arrives meanwhile does
        /// not start another request.
        /// </summary>
        private bool trackingPositionUpdating;
        /// <summary>
        /// Recent fixes, oldest first. OnTrackingElapsed keeps the count at or below
        /// trackingQueueLength.
        /// </summary>
        private Queue<Position> trackingQueuePositions;
        private int trackingQueueLength;

        private EventHandler<Position> trackingPositionUpdated;
        /// <summary>
        /// Implemented explicitly, so subscribers must go through an IGpsManager reference.
        /// </summary>
        event EventHandler<Position> IGpsManager.OnTrackingPositionUpdated
        {
            add { trackingPositionUpdated += value; }
            remove { trackingPositionUpdated -= value; }
        }

        private EventHandler<Position> trackingDistanceMoved;
        event EventHandler<Position> IGpsManager.OnTrackingDistanceMoved
        {
            add { trackingDistanceMoved += value; }
            remove { trackingDistanceMoved -= value; }
        }

        private double trackingDistanceThreshold;

        public GpsManager(IAuxiliarMethods auxiliarMethods, IGoogleLocationManager googleLocationManager, IGeolocator geolocator)
        {
            this.auxiliarMethods = auxiliarMethods;
            this.googleLocationManager = googleLocationManager;
            this.geolocator = geolocator;

            this.trackingTimer = Resolver.Resolve<ISharedTimer>();
            this.trackingTimerRunning = false;
            this.trackingQueuePositions = new Queue<Position>();
        }

        /// <summary>
        /// Checks if we can access to the GPS.
        /// </summary>
        /// <returns><c>true</c> if has position permissions; otherwise, <c>false</c>.</returns>
        public bool HasPositionPermissions()
        {
            return geolocator.IsGeolocationAvailable;
        }

        /// <summary>
        /// Checks if we GPS is enabled.
        /// </summary>
        /// <returns><c>true</c> if this instance is position enabled; otherwise, <c>false</c>.</returns>
        public bool IsPositionEnabled()
        {
            return geolocator.IsGeolocationEnabled;
        }

        /// <summary>
        /// Gets the current position.
        /// </summary>
        /// <returns>The current position.</returns>
        public Position GetCurrentPosition()
        {
            return Settings.Position;
        }

        /// <summary>
        /// The parameters are overwritten on every call, even while tracking is already running.
        /// Create is not called again in that case, but GetTrackedPosition uses the new interval
        /// straight away.
        /// </summary>
        public async Task StartTracking(double trackingTimerInterval, int trackingQueueLength, double trackingDistanceThreshold)
        {
            this.trackingTimerInterval = trackingTimerInterval;
            this.trackingQueueLength = trackingQueueLength;

            this.trackingDistanceThreshold = trackingDistanceThreshold;

            if (!trackingTimerRunning)
            {
                this.trackingTimerRunning = true;

                await UpdatePosition();

                // If tracking restarts after the device has moved more than 5.0 from the smoothed
                // queue position, the old fixes are dropped. Otherwise they keep counting toward
                // the average.
                if (auxiliarMethods.Distance(GetTrackedPosition(), GetCurrentPosition()) > 5.0)
                {
                    this.trackingQueuePositions.Clear();
                }

                this.trackingTimer.Create(trackingTimerInterval, true);
                // The handler is attached after Create. StopTracking detaches it before stopping,
                // so later ticks are not handled.
                this.trackingTimer.Elapsed += OnTrackingElapsed;
                this.trackingTimer.Start();
            }
        }

        public void StopTracking()
        {
            this.trackingTimer.Elapsed -= OnTrackingElapsed;
            this.trackingTimer.Stop();
            this.trackingTimerRunning = false;
        }

        /// <summary>
        /// Updates the current device Positin. Then if geolocation is not available,
        /// requests to google and it takes the countryCode
        /// position.
        /// </summary>

        public async Task UpdatePosition()
        {
            
            // Gets last know position between runs
            try
            {
                // The last known location gives a quick first value. Failures are ignored so the
                // later steps still run.
                Position position = await this.geolocator.GetLastKnownLocationAsync();

                if (position != null)
                {
                    Settings.Position = position;
                }
            }
            catch(Exception) {}

            if (!auxiliarMethods.IsGPSPermissionAllowed())
            {
                // Without GPS permission, the Google lookup result is assigned directly.
                Settings.Position = await googleLocationManager.GetCurrentPosition(auxiliarMethods.GetCountryCode());
            }

            if (auxiliarMethods.IsRunningInSimulator())
            {
                // Fixed coordinates plus the current millisecond divided by 1000000 make
                // successive calls differ slightly. For example, at 500 ms the latitude is 41.387
                // + 0.0005 = 41.3875. The return skips the real GPS request.
                Settings.Position = new Position
                {
                    Altitude = 15,
                    Longitude = 2.144 + (double)DateTime.Now.Millisecond / 1000000,
                    Latitude = 41.387 + (double)DateTime.Now.Millisecond / 1000000,
                    Accuracy = this.accuracy
                };

                return;
            }

            if (this.geolocator.IsGeolocationEnabled && this.geolocator.IsGeolocationAvailable)
            {
                try
                {
                    // Waits up to 20 seconds. A null result or an exception leaves the earlier
                    // Settings.Position in place.
                    Position tmpPosition = await this.geolocator.GetPositionAsync(TimeSpan.FromSeconds(20));

                    if (tmpPosition != null)
                    {
                        Settings.Position = tmpPosition;
                    }
                }
                catch (Exception) { }
            }  
            else
            {
                Position location = await googleLocationManager.GetCurrentPosition(auxiliarMethods.GetCountryCode());
                if (location != null)
                {
                    // A Google-derived position gets the default accuracy of 100.
                    location.Accuracy = accuracy;
                    Settings.Position = location;
                }
                
            }
        }

        public Position GetTrackedPosition()
        {
            if (this.trackingQueuePositions.Count == 0)
            {
                return GetCurrentPosition();
            }

            // Capacity is how many ticks fit in 5000 of the interval's units, cut to an integer.
            // An interval of 1000 gives 5, and 1500 gives 3. Any interval above 5000 gives 0, so
            // the queue is always averaged.
            var capacity = (int)(5000 / this.trackingTimerInterval);

            if (this.trackingQueuePositions.Count < capacity)
            {
                // Until enough fixes have built up, the oldest queued fix is returned unchanged.
                return this.trackingQueuePositions.ElementAt(0);
            }
            else
            {
                // Each coordinate is averaged over all queued fixes, with altitude and accuracy
                // rounded. For example, latitudes 41.0 and 41.2 give 41.1.
                return new Position
                {
                    Latitude = this.trackingQueuePositions.Average(s => s.Latitude),
                    Longitude = this.trackingQueuePositions.Average(s => s.Longitude),
                    Altitude = Math.Round(this.trackingQueuePositions.Average(s => s.Altitude)),
                    Accuracy = Math.Round(this.trackingQueuePositions.Average(s => s.Accuracy))
                };
            }
        }

        /// <summary>
        /// A tick that arrives while a request is still waiting adds no fix, but it still raises
        /// the event with the current smoothed position.
        /// </summary>
        private async void OnTrackingElapsed(object sender, EventArgs e)
        {
            if(!this.trackingPositionUpdating)
            {
                Position position = await GetGeolocatorPosition();

                if(position != null)
                {
                    this.trackingQueuePositions.Enqueue(position);
                    // Once a new fix pushes the count over trackingQueueLength, the oldest is
                    // dropped. With a length of 3, the fourth fix removes the first.
                    if(this.trackingQueuePositions.Count > trackingQueueLength)
                    {
                        this.trackingQueuePositions.Dequeue();
                    }
                }
            }

            Position trackedPosition = GetTrackedPosition();
            this.trackingPositionUpdated?.Invoke(this, trackedPosition);
        }

        /// <summary>
        /// Returns null when geolocation is off or unavailable, or when the request throws. Unlike
        /// UpdatePosition, it has no Google fallback and does not touch Settings.Position.
        /// </summary>
        private async Task<Position> GetGeolocatorPosition()
        {
            trackingPositionUpdating = true;

            Position position = null;
            if (this.geolocator.IsGeolocationEnabled && this.geolocator.IsGeolocationAvailable)
            {
                try
                {
                    position = await this.geolocator.GetPositionAsync(TimeSpan.FromSeconds(20));
                }
                catch (Exception)
                {
                    // The flag is also cleared on the exception path so that later ticks can
                    // request again.
                    trackingPositionUpdating = false;
                    return null;
                }
            }

            trackingPositionUpdating = false;
            return position;
        }
	}
}
