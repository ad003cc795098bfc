/*
 * Asks the registration manager to resend an email to the given address, and only when that call
 * reports success shows a localized confirmation alert; a failed resend shows nothing.
 */
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.OnBoarding.Login;
using Mivalor.Logic.SessionLogic;
using System;

namespace Mivalor.Logic.OnBoarding
{
    public class CheckYourEmailViewManager : ICheckYourEmailViewManager
    {
        private readonly IRegistrationManager registrationManager;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeService;

        public CheckYourEmailViewManager(IRegistrationManager registrationManager, IUserDialogs userDialogs, ILocalize localizeService)
        {
            this.registrationManager = registrationManager;
            this.userDialogs = userDialogs;
            this.localizeService = localizeService;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or know when the alert has been shown;
        /// the 2500 value goes straight to the alert along with the localized message and button
        /// text.
        /// </summary>
        public async void ResendEmail(string email)
        {
            if (await registrationManager.ResendEmail(email))
                userDialogs.Alert(2500, localizeService.GetString("CheckEmailScreemLabelMessage"), localizeService.GetString("CheckEmailScreemButton"));
        }
    }
}
