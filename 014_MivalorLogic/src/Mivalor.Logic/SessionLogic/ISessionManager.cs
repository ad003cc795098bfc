/*
 * Declares the user session: login with a Token, social account linking and unlinking, phone
 * number confirmation, logout and account checks, with events for logout and for package changes.
 * Session and GetUserId expose the current user.
 */
using System;
using System.Threading.Tasks;

using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Server.Users;
using Bellalix.Models.Views;

namespace Mivalor.Logic.SessionLogic
{
	public interface ISessionManager
	{
		event EventHandler OnLogout;
		event EventHandler OnPackagesChanged;
		Session Session { get; }
		Task<bool> IsLogged();
		Task<bool> Loggin(Token token);
		Task<bool> LinkAccounts(SocialConnection socialConnection);
		Task<bool> UnlinkAccount(SocialNetworkType socialNetwork);
		void Logout();
		void EnableLogout();
		/// <summary>
		/// Unlike Session, this property is writable, so callers can set or clear it.
		/// </summary>
		bool JustLogout { get;set; }
		Task<bool> AddPhoneNumber(string phoneNumber);
		Task<bool> ConfirmPhoneNumber(string code);
		Task CheckAccounts();
		UserId GetUserId();
		void ReconfigureApiEnds();
	}
}
