/*
 * Coordinates and a locality name; each coordinate is nullable, so a missing value stays distinct
 * from zero.
 */
namespace Bellalix.Models.Channels
{
    public class Location
    {
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double? Altitude { get; set; }

        public string Locality { get; set; }
    }
}
