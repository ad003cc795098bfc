/*
 * Decides a channel's access by comparing its package IDs with the tier types loaded by
 * SetPackages. CheckIfIHaveAccess gives a yes or no, and CheckPlusPremiumAccessAll gives a
 * MusicAccessTypeId. Until SetPackages runs, the tier list is empty.
 */
using System.Linq;
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Managers
{
    public class PremiumManager : IPremiumManager
    {
        /// <summary>
        /// Tier types from the last SetPackages call; empty after construction.
        /// </summary>
        private IList<TierType> packages;

        public PremiumManager()
        {
            this.packages = new List<TierType>();
        }

        public bool CheckIfIHaveAccess(Channel channel)
        {
            // A channel without package IDs is open and returns true.
            if (channel.PackagesIDs != null
                && channel.PackagesIDs.Any())
            {
                bool packageResult = false;
                // Values are compared as ints, and any match sets the result without leaving the
                // loop early. For example, packages {Premium} with channel IDs {Premium} gives
                // true, while an empty package list gives false.
                foreach (var package in this.packages)
                {
                    int packageValue = (int)package;
                    foreach (var channelPackageId in channel.PackagesIDs)
                    {
                        int channelPackageIdValue = (int)channelPackageId;
                        if (channelPackageIdValue == packageValue)
                        {
                            packageResult = true;
                        }
                    }
                }

                return packageResult;

            }

            return true;
        }

        public MusicAccessTypeId CheckPlusPremiumAccessAll(Channel channel)
        {
            MusicAccessTypeId musicAccess = MusicAccessTypeId.All;

            // Missing IDs on either side return All.
            if (channel.PackagesIDs != null
                && channel.PackagesIDs.Any() && this.packages != null && this.packages.Any())
            {
                // Checks run in order: a shared tier gives All; otherwise holding Premium gives
                // AllButAll; otherwise a channel that requires Premium gives
                // SubscriptionNotExists; any other case gives AllButAll.
                if (channel.PackagesIDs.Any(c => this.packages.Contains(c)))
                {
                    return MusicAccessTypeId.All;
                }

                if (this.packages.Contains(TierType.Premium))
                {
                    return MusicAccessTypeId.AllButAll;
                }

                if (channel.PackagesIDs.Any(p => p == TierType.Premium))
                {
                    return MusicAccessTypeId.SubscriptionNotExists;
                }

                return MusicAccessTypeId.AllButAll;
            }

            return musicAccess;
        }

        public void SetPackages(IList<Package> packagesList)
        {
            // Each call replaces the list. Null or empty input leaves it empty, so channels with
            // package IDs are then denied by CheckIfIHaveAccess.
            this.packages = new List<TierType>();
            if (packagesList != null && packagesList.Any())
            {
                foreach (Package package in packagesList)
                {
                    this.packages.Add(package.PackageID);
                }
            }
        }
    }
}
