/*
 * Location with nullable coordinates, so each one can be missing, plus a place name.
 */
namespace Bellalix.Models.Views
{
    public class LocationData
    {
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double? Altitude { get; set; }

        public string PlaceName { get; set; }
    }
}
