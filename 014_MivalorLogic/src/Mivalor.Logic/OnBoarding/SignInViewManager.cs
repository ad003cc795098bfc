/*
 * Handles email and password sign-in, sign-up and password reset. Each public method first checks
 * whether the email is in ServerApiEnd.UserDevelopment; if so, it switches to the test development
 * endpoints and has the session manager reconfigure its API ends before any server call. Sign-up
 * and password reset validate the address and password locally and alert the user when they fail.
 * Sign-in logs in, starts the session, then loads the profile channel to decide where onboarding
 * continues.
 */
using Bellalix.ServerConnection.Managers;
using Bellalix.ServerConnection;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Factories;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.OnBoarding.Login;
using Mivalor.Logic.SessionLogic;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Mivalor.Logic.OnBoarding
{
    public class SignInViewManager : ISignInViewManager
    {
        private readonly IRegistrationManager registrationManager;
        private readonly ISessionManager sessionManager;
        private readonly IServerDataLoader serverDataLoader;
        private readonly ILocalize localizeService;
        private readonly IUserDialogs userDialogs;
        private readonly IAuxiliarMethods auxiliarMethods;

        public SignInViewManager(IRegistrationManager registrationManager, ISessionManager sessionManager,
            IServerDataLoader serverDataLoader, ILocalize localizeService, IUserDialogs userDialogs, IAuxiliarMethods auxiliarMethods)
        {
            this.registrationManager = registrationManager;
            this.sessionManager = sessionManager;
            this.serverDataLoader = serverDataLoader;
            this.localizeService = localizeService;
            this.userDialogs = userDialogs;
            this.auxiliarMethods = auxiliarMethods;
        }

        public async Task<bool> ForgotPassword(string email,string newPassword)
        {
            // IsTestDevelopment is static and this class only ever sets it to true, so nothing
            // here switches the endpoints back for later calls.
            if (ServerApiEnd.UserDevelopment.Contains(email))
            {
                ServerApiEnd.IsTestDevelopment = true;
                sessionManager.ReconfigureApiEnds();
            }
            if (ValidateMailAndPassword(email, newPassword))
            {
                if (await registrationManager.ForgotPassword(email, newPassword))
                {
                    userDialogs.Alert(localizeService.GetString("ForgotPasswordOkMessage"));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the outcome to a screen choice. A loaded profile with an id other than "0" gives
        /// InitChannel, and no profile gives CreateChannel. A missing token, a failed session
        /// start, or a profile whose id is "0" gives ErrorSession.
        /// </summary>
        public async Task<MailValidationType> ValidateSession(string email, string password)
        {
            if (ServerApiEnd.UserDevelopment.Contains(email))
            {
                ServerApiEnd.IsTestDevelopment = true;
                sessionManager.ReconfigureApiEnds();
            }
            var token = await registrationManager.Login(email, password);
            if (token != null && token.AccessToken != null)
            {
                if (await sessionManager.Loggin(token))
                {
                    var profile = await serverDataLoader.LoadProfileChannel();
                    if (profile != null && profile.Id != "0")
                    {
                        return MailValidationType.InitChannel;
                    }
                    else if (profile == null)
                    {
                        return MailValidationType.CreateChannel;
                    }                    
                }   
            }
            return MailValidationType.ErrorSession;
        }

        public async Task<bool> SignUp(string newUserEmail, string newUserPassword, bool autoCreateProfile = false)
        {
            if (ServerApiEnd.UserDevelopment.Contains(newUserEmail))
            {
                ServerApiEnd.IsTestDevelopment = true;
                sessionManager.ReconfigureApiEnds();
            }
            // The && short-circuits, so invalid input shows an alert and returns false without
            // calling the server; the password and the email are each passed twice as the
            // manager's arguments.
            return (ValidateMailAndPassword(newUserEmail, newUserPassword) && await registrationManager.SignUp(newUserEmail, newUserPassword, newUserPassword, newUserEmail, auxiliarMethods.GetCountryCode(), autoCreateProfile));
        }

        private bool ValidateMailAndPassword(string mail, string password)
        {
            Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
            if (!regex.IsMatch(mail))
            {
                userDialogs.Alert(localizeService.GetString("SignupEmailFormat"), string.Empty);
                return false;
            }
            else if (password.Length < 8)
            {
                userDialogs.Alert(localizeService.GetString("ForgotPasswordFormatError"), string.Empty);
                return false;
            }
            return true;
        }

    }


}
