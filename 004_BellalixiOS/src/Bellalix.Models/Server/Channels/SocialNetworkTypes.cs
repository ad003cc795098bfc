/*
 * Social network and tier numbering. GooglePlus and YouTube are aliases of Youtube (5) and are
 * separate from Google (7).
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Bellalix.Models.Server.Channels
{
    public enum SocialNetworkTypes
    {
        None = 0,

        Twitter,

        Facebook,

        Instagram,

        Rss,

        Youtube,

        Mivalor,
        Google,
        GooglePlus = Youtube,
        YouTube = Youtube
    }

    /// <summary>
    /// Tiers start at 2 and skip 7; Vip and VipNoSales continue at 10 and 11.
    /// </summary>
    public enum TierType
    {
        Tier1 = 2,
        Tier2 = 3,
        Tier3 = 4,
        PRIVEVIOTrial = 5,
        PRIVEVIONoCustomerTrial = 6,
        PremiumTrial = 8,
        Premium = 9,
        Vip,
        VipNoSales
    }
}
