/*
 * Lists payment options, each with a country, an integer method code, a double price and a
 * subscription length in days. The list starts null.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.Channels
{
    public class Payment
    {
        public IList<PaymentMethods> PaymentMethods { get; set; }
    }
    public class PaymentMethods
    {
        public string Country { get; set; }
        public int PaymentMethod { get; set; }
        public double Price { get; set; }
        public int SubscriptionDays { get; set; }

    }
}
