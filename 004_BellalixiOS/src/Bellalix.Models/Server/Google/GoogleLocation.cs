/*
 * Nested shape that reaches a latitude and longitude through results, geometry and location; each
 * level holds only the one member needed on the way down.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.Google
{
    public class GoogleLocation
    {
        public List<GoogleResult> results { get; set; }
    }

    public class GoogleResult
    {
        public GoogleGeometry geometry { get; set; }
    }

    public class GoogleGeometry
    {
        public GooglePoint location { get; set; }
    }

    public class GooglePoint
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
