/*
 * Directions response shape: a list of routes, each of a type that has no members.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.Google
{
    public class GoogleDirection
    {
        public IList<Route> routes { get; set; }
    }

    public class Route
    {
    }
}
