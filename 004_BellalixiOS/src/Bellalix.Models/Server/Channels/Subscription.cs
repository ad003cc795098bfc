/*
 * Holds an active flag and an optional expiration date, which is null when absent.
 */
using System;

namespace Bellalix.Models.Server.Channels
{
    public class Subscription
    {
        public bool IsActive { get; set; }
        public DateTime? ExpirationDate { get; set; }
    }
}
