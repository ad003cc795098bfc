/*
 * Logs in through an external social connection: it stamps the connection with the device's
 * country code, exchanges it with the registration manager for a token, and hands that token to
 * the session manager to start the session.
 */
using Bellalix.Models.ServerConnection.Server;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.Factories;
using Bellalix.Utils.Tools;
using Mivalor.Logic.SessionLogic;
using System.Threading.Tasks;

namespace Mivalor.Logic.OnBoarding
{
    public class LoginViewManager : ILoginViewManager
    {
        private readonly IRegistrationManager registrationManager;
        private readonly ISessionManager sessionManager;
        private readonly IAuxiliarMethods auxiliarMethods;

        public LoginViewManager(IRegistrationManager registrationManager, ISessionManager sessionManager, IAuxiliarMethods auxiliarMethods)
        {
            this.registrationManager = registrationManager;
            this.sessionManager = sessionManager;
            this.auxiliarMethods = auxiliarMethods;
        }

        /// <summary>
        /// Returns false without any server call when the connection is null, and false when no
        /// token comes back; otherwise the result is whatever the session login reports.
        /// </summary>
        public async Task<bool> Login(SocialConnection socialConnection, bool autoCreateProfile = false)
        {
            if (socialConnection != null)
            {
                socialConnection.CountryCode = auxiliarMethods.GetCountryCode();
                var token = await this.registrationManager.Login(socialConnection, autoCreateProfile);
                if (token != null)
                    return await sessionManager.Loggin(token);
            }
            return false;
        }

    }


}
