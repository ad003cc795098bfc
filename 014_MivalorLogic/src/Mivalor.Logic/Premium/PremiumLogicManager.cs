/*
 * Default premium policy: every permission check returns true, and Setup and Reset do nothing. The
 * virtual members let a subclass impose limits. It also formats the current package as text and
 * raises a trial-expired or premium-expired event once the session's first package has passed its
 * end date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Mivalor.Logic.Premium
{
    public class PremiumLogicManager : IPremiumLogicManager
    {
        public virtual bool CanAddMoreTracks(Channel channel)
        {
            return true;
        }

        public virtual bool CanCreatePlaylist()
        {
            return true;
        }

        public virtual bool CanLogIn()
        {
            return true;
        }

        public virtual bool CanSelectAnySong(bool showAlert = true)
        {
            return true;
        }

        public virtual bool CanSkipSong(string channelId)
        {
            return true;
        }

        public virtual void Reset()
        {
        }

        public virtual void Setup(DataStorage dataStorage)
        {
        }

        public bool UserPlaylistAvailable()
        {
            return true;
        }

        /// <summary>
        /// Uses only the first package of the stored session: its name plus its end date formatted
        /// MM/dd/yyyy, where the slash follows the current culture's date separator. With no
        /// session or no packages it returns "Free".
        /// </summary>
        public string GetPremiumText()
        {
            var package = Settings.Session?.Packages?.FirstOrDefault();
            if (package != null) return package.Name + " " + package.EndDate.Value.ToString("MM/dd/yyyy");
            return "Free";
        }

        public bool CanSelectAnySongWithoutDialog()
        {
            return true;
        }

        private event EventHandler onPackageTrialExpired;
        event EventHandler IPremiumLogicManager.OnPackageTrialExpired
        {
            add
            {
                this.onPackageTrialExpired += value;
            }

            remove
            {
                this.onPackageTrialExpired -= value;
            }
        }

        private event EventHandler onPackagePremiumExpired;
        event EventHandler IPremiumLogicManager.OnPackagePremiumExpired
        {
            add
            {
                this.onPackagePremiumExpired += value;
            }

            remove
            {
                this.onPackagePremiumExpired -= value;
            }
        }

        /// <summary>
        /// Only the first package is examined. A VipNoSales package past its end date raises the
        /// trial-expired event, and a Vip package past its end date raises the premium-expired
        /// event. Any other tier, an empty list or a null list raises nothing.
        /// </summary>
        public void CheckPackages(Bellalix.Models.Server.Users.Session session)
        {
            if (session.Packages != null && session.Packages.Any() && session.Packages.First().PackageID == Bellalix.Models.Server.Channels.TierType.VipNoSales)
            {
                if (IsExpired(session.Packages.First().EndDate))
                {
                    onPackageTrialExpired?.Invoke(this, EventArgs.Empty);
                }
            }
            else if(session.Packages != null && session.Packages.Any() && session.Packages.First().PackageID == Bellalix.Models.Server.Channels.TierType.Vip)
            {
                if (IsExpired(session.Packages.First().EndDate))
                {
                    onPackagePremiumExpired?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A missing date never counts as expired. Otherwise the date is compared with local
        /// DateTime.Now, so an end date one second in the past returns true.
        /// </summary>
        private bool IsExpired(DateTime? specificDate)
        {
            var value = specificDate;
            DateTime compareTo = DateTime.Now;
            return value.HasValue && value.GetValueOrDefault() < compareTo;
        }
    }
}
