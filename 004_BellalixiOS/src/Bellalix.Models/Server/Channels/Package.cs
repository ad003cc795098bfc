/*
 * A package: its tier id, name, description and optional end date.
 */
using System;

namespace Bellalix.Models.Server.Channels
{
    public class Package
    {
        public TierType PackageID { get; set; }
        public string Name { get; set; }
        public DateTime? EndDate { get; set; }
        public string Description { get; set; }
    }
}
