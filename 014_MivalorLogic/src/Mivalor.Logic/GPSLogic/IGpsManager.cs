using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Mivalor.Logic.GPSLogic
{
	/// <summary>
	/// Tracking reports through two events. One fires on position updates, and the other fires on
	/// movement past the distance threshold given to StartTracking.
	/// </summary>
	public interface IGpsManager
	{
		/// <summary>
		/// With the default 500 ms interval, location is checked about twice a second.
		/// </summary>
		event EventHandler<Position> OnTrackingPositionUpdated;
		/// <summary>
		/// With the default trackingDistanceThreshold, this fires on a move of 50 meters. Smaller
		/// moves only reach OnTrackingPositionUpdated.
		/// </summary>
		event EventHandler<Position> OnTrackingDistanceMoved;

		/// <summary>
		/// Gets the current position.
		/// </summary>
		/// <returns>The current position.</returns>
		Position GetCurrentPosition();


		/// <summary>
		/// Return the current tracked position
		/// </summary>
		/// <returns>The tracked position.</returns>
		Position GetTrackedPosition();

		/// <summary>
		/// Begins a tracking session and keeps on updating the current position over and over.
		/// </summary>
		/// <param name="trackingTimerInterval">The time interval in ms for when to check location since a message was sent out last.</param>
		/// <param name="trackingQueueLength">The tracking queue length before trimming it to keep memory usage low.</param>
		/// <param name="trackingDistanceThreshold">The threshold in meters for changing distance in order to trigger the tracking distance changed event.</param>
		Task StartTracking(double trackingTimerInterval = 500, int trackingQueueLength = 50, double trackingDistanceThreshold = 50);

		/// <summary>
		/// Stops the tracking and resets the tracked position queue.
		/// </summary>
		void StopTracking();

		/// <summary>
		/// Manually updates the position one time.
		/// </summary>
		Task UpdatePosition();

		/// <summary>
		/// Determines whether the app has permission to track the position.
		/// </summary>
		/// <returns><c>true</c> if this instance has position permissions; otherwise, <c>false</c>.</returns>
		bool HasPositionPermissions();

		/// <summary>
		/// Determines whether GPS is enabled on the device or not.
		/// </summary>
		/// <returns><c>true</c> if this instance is GPS enabled; otherwise, <c>false</c>.</returns>
		bool IsPositionEnabled();
	}
}
