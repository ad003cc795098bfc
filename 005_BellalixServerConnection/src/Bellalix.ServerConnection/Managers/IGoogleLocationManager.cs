/*
 * Geocoding and routing contract using Plugin.Geolocator's Position type; the API key goes in
 * through SetApiKey rather than through each call, and GetRoutes has walking false unless passed.
 */
using System.Threading.Tasks;
using Bellalix.Models.Server.Google;
using Plugin.Geolocator.Abstractions;
using System.Collections.Generic;

namespace Bellalix.ServerConnection.Managers
{
    public interface IGoogleLocationManager
    {
        Task<Position> GetCurrentPosition(string placeName);
        void SetApiKey(string googleApiKey);
        Task<IList<string>> FindLocations(string placeName);
        Task<IList<Route>> GetRoutes(Position sourceLocation, Position destinationLocation, bool walking = false);
    }
}
