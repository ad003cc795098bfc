/*
 * Checks the premium logic taken from a fresh container for each case. The first test checks
 * whether a user's packages open a locked channel. The second checks which expiry event, if any, a
 * session's package raises. Since every case calls Start, no package state carries over between
 * cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Users;
using Mivalor.Logic.Premium;
using Ninject;
using Xunit;

namespace SelvaVik.Tests.Logic
{
    [Collection("Resolver")]
    public class PremiumTests
    {
        [Theory]
        [InlineData(new TierType[0], new TierType[0], true)]
        [InlineData(new TierType[0], new[] { TierType.Premium }, true)]
        [InlineData(new[] { TierType.Premium }, new TierType[0], false)]
        [InlineData(new[] { TierType.Premium }, new[] { TierType.Premium }, true)]
        [InlineData(new[] { TierType.Vip }, new[] { TierType.Premium }, false)]
        [InlineData(new[] { TierType.Premium, TierType.Vip }, new[] { TierType.Tier1, TierType.Vip }, true)]
        public void ALockedChannelOpensOnlyWithOneOfItsPackages(TierType[] channelPackages, TierType[] userPackages, bool access)
        {
            // Access is granted when the channel lists no packages or shares at least one with the
            // user. For example, channel Premium+Vip against user Tier1+Vip matches on Vip, while
            // channel Vip against user Premium does not.
            var premium = LogicContainer.Start().Get<IPremiumManager>();
            premium.SetPackages(userPackages.Select(p => new Package { PackageID = p }).ToList());

            Assert.Equal(access, premium.CheckIfIHaveAccess(new Channel { PackagesIDs = channelPackages.ToList() }));
        }

        [Theory]
        [InlineData(TierType.VipNoSales, -1, "trial")]
        [InlineData(TierType.VipNoSales, 1, null)]
        [InlineData(TierType.Vip, -1, "premium")]
        [InlineData(TierType.Vip, 1, null)]
        [InlineData(TierType.Premium, -1, null)]
        [InlineData(TierType.Vip, null, null)]
        public void AnExpiredTrialOrPremiumPackageIsAnnounced(TierType package, int? endsInDays, string expected)
        {
            var premium = LogicContainer.Start().Get<IPremiumLogicManager>();
            var announced = new List<string>();
            premium.OnPackageTrialExpired += (sender, e) => announced.Add("trial");
            premium.OnPackagePremiumExpired += (sender, e) => announced.Add("premium");
            // An offset of -1 puts the end date a day in the past, 1 puts it a day ahead, and null
            // leaves no end date.
            var endDate = endsInDays.HasValue ? DateTime.Now.AddDays(endsInDays.Value) : (DateTime?)null;

            premium.CheckPackages(new Session { Packages = new List<Package> { new Package { PackageID = package, EndDate = endDate } } });

            // At most one event is expected. An expired VipNoSales package announces trial and an
            // expired Vip announces premium. An expired Premium, an unexpired package and an
            // undated one announce nothing.
            Assert.Equal(expected == null ? new string[0] : new[] { expected }, announced);
        }
    }
}
