/*
 * Account operations for the users API: password and social login, email and phone confirmation,
 * linking social providers, sign-up, password changes, and updating device or region properties.
 * Each method builds a small anonymous payload and sends it through the base class's Get, Post or
 * Put with a relative path, wrapping the reply in GenericModel. The override at the end gives the
 * base class the users endpoint from ServerApiEnd. Success is read in different ways per method:
 * from Data, from Error.IsValid, or from Error being null. Only the two logins and the link and
 * unlink calls check the network first.
 */
using System;
using System.Threading.Tasks;
using Bellalix.Models.Server;
using Bellalix.Models.Server.Channels.NewModels;
using Bellalix.Models.Server.Users;
using Bellalix.Models.ServerConnection;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Views;
using Bellalix.Utils;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Bellalix.Services.Analytics;

namespace Bellalix.ServerConnection.Managers
{
    public class ConnectionUsersManager : ConnectionManagerBase, IRegistrationManager
    {
        public ConnectionUsersManager
            (
            ITokenManager tokenManager, 
            ILogService logService, 
            INetworkChecker networkChecker, 
            ILocalize localize,
            IAnalyticsManager analyticsManager, 
            IUserDialogs userDialogs, 
            IConsoleWriter consoleWriter
            )
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {
        }

        public async Task<Token> Login(string user, string password)
        {
            // When offline this returns an empty Token, not null, while the social login returns
            // null, so callers must handle both shapes.
            if (!networkChecker.IsNetworkAvailable())
            {
                return new Token();
            }

            // The lowercase property names username and password become the field names in the
            // request body.
            var data = new { username = user, password = password };

            return (await this.Post<GenericModel<Token>>("oauth/token", data)).Data;
        }

        public async Task<Token> Login(SocialConnection socialConnection, bool autoCreateProfile = false)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return null;
            }

            // The bool is formatted into the query string by its ToString, so the value is sent as
            // True or False.
            return (await this.Post<GenericModel<Token>>(string.Format("oauth/ExternalLogin?CreateProfileChannel={0}", autoCreateProfile), socialConnection)).Data;
        }

        public async Task<bool> ConfirmMail(string infoCode)
        {
            // Escaping keeps characters such as + or & in the code from being read as query-string
            // syntax.
            var infoCodeEncoded = Uri.EscapeDataString(infoCode);
            // Success comes from Error.IsValid rather than Data, and this call does not check the
            // network.
            return (await this.Get<GenericModel<bool>>(string.Format("api/Account/ConfirmEmail?info.code={0}", infoCodeEncoded))).Error.IsValid;
        }

        public async Task<bool> LinkAccounts(SocialConnection socialConnection)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return false;
            }

            return (await this.Post<GenericModel<bool>>("api/account/LinkProvider", socialConnection)).Data;
        }

        public async Task<bool> UnLinkAccounts(SocialNetworkType socialNetwork)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                return false;
            }

            var data = new
            {
                Provider = socialNetwork.ToString() == SocialNetworkType.Youtube.ToString() ? "Google" : socialNetwork.ToString() 
            };

            return (await this.Post<GenericModel<bool>>("api/account/UnLinkProvider", data)).Data;
        }

        public async Task<Session> GetUserDetails()
        {
            return (await this.Get<GenericModel<Session>>("api/account/user")).Data;
           
        }

        public async Task<bool> ResendEmail(string email)
        {
            // A null email stays null, and string.Format renders null as empty text, so the URL
            // ends with email=.
            var emailEncoded = email == null ? null : Uri.EscapeDataString(email);
            var url = string.Format("api/account/sendemailconfirmation?email={0}", emailEncoded);
            var response = (await this.Get<GenericModel<bool>>(url));
            return response.Data;
        }

        public async Task<bool> SignUp(string email, string password, string confirmPassword, string fullName, string countryCode, bool autoCreateProfile = false)
        {
            // The email fills both Username and Email.
            var data = new
            {
                Username = email,
                Email = email,
                FullName = fullName,
                Password = password,
                CountryCode = countryCode
            };

            // The returned Session is discarded, and only Error.IsValid decides the result.
            return (await this.Post<GenericModel<Session>>(string.Format("api/account/create?CreateProfileChannel={0}", autoCreateProfile), data)).Error.IsValid;
        }

        public async Task ChangePassword(string newpassword, string oldPassword)
        {
            var data = new
            {
                newPassword = newpassword,
                oldPassword = oldPassword
            };

             // The response is not inspected, so the caller gets no success flag from this method.
             await this.Put<GenericModel<object>>("api/account/ChangePassword", data);
        }

        public async Task<bool> ForgotPassword(string email, string newPassword)
        {
            var data = new
            {
                email = email,
                newPassword = newPassword
            };

            var result = await this.Put<GenericModel<object>>("api/account/ForgotPassword", data);
            // A null response or null Error counts as failure. The other Put-based methods here
            // read Error directly instead.
            if (result == null || result.Error == null)
                return false;
            return result.Error.IsValid;
        }

        public async Task<bool> AddPhoneNumber(string phoneNumber)
        {
            var data = new
            {
                phoneNumber = phoneNumber
            };

            return (await this.Put<GenericModel<object>>("api/account/ChangePhoneNumber", data)).Error.IsValid;
        }

        public async Task<bool> ConfirmPhoneNumber(string code)
        {
            var data = new
            {
                code = code
            };

            return (await this.Put<GenericModel<object>>("api/account/ConfirmPhoneNumber", data)).Error.IsValid;
        }

        public async Task<bool> SendDevice(string deviceID)
        {
            var data = new
            {
                DeviceID = deviceID

            };

            // Success here means Error is null, which is a different test from the IsValid check
            // used by the methods above.
            return (await this.Put<GenericModel<object>>("api/account/ChangeProperties", data)).Error == null;
        }

        public async Task<bool> SendRegion(string countryCode)
        {
            var data = new
            {
                CountryCode = countryCode

            };

            // This posts to the same ChangeProperties endpoint as SendDevice, but sends only
            // CountryCode.
            return (await this.Put<GenericModel<object>>("api/account/ChangeProperties", data)).Error == null;
        }

        protected override string GetCurrentServerUrl()
        {
            // This supplies the users API endpoint to the base class.
            return ServerApiEnd.Users();
        }

    }
}
