/*
 * Account contract on top of IConnectionManager: login by credentials or social connection,
 * linking and unlinking social accounts, sign-up with email confirmation, password changes, phone
 * number confirmation, and sending device and region. Most calls report success as bool; both
 * Login overloads return a Token.
 */
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Server.Users;
using System.Threading.Tasks;
using Bellalix.Models.Views;

namespace Bellalix.ServerConnection.Managers
{
    public interface IRegistrationManager : IConnectionManager
    {
        Task<Token> Login(string user, string password);
        /// <summary>
        /// autoCreateProfile defaults to false, as in SignUp.
        /// </summary>
        Task<Token> Login(SocialConnection socialConnection, bool autoCreateProfile = false);
        Task<bool> LinkAccounts(SocialConnection socialConnection);
        /// <summary>
        /// Unlinking takes only the SocialNetworkType, while LinkAccounts takes a full
        /// SocialConnection.
        /// </summary>
        Task<bool> UnLinkAccounts(SocialNetworkType socialNetwork);
        Task<bool> ConfirmMail(string infoCode);
        Task<Session> GetUserDetails();
        Task<bool> SignUp(string email, string password, string confirmPassword, string fullName, string countryCode, bool autoCreateProfile = false);
        Task<bool> ResendEmail(string email);
        /// <summary>
        /// Returns a plain Task, so unlike the other account calls there is no bool result to
        /// check.
        /// </summary>
        Task ChangePassword(string newpassword, string oldPassword);
        Task<bool> ForgotPassword(string email, string newPassword);
        Task<bool> AddPhoneNumber(string numberPhone);
        Task<bool> SendDevice(string deviceID);
        Task<bool> SendRegion(string region);
        Task<bool> ConfirmPhoneNumber(string code);
    }
}
