/*
 * Declares email sign-in: password recovery, sign-up, and a session check that returns a
 * MailValidationType instead of a bool, so callers can tell the outcomes apart.
 */
using System.Threading.Tasks;
using Mivalor.Logic.OnBoarding.Login;

namespace Mivalor.Logic.OnBoarding
{
	public interface ISignInViewManager
	{
		Task<bool> ForgotPassword(string email, string password);
		Task<MailValidationType> ValidateSession(string email, string password);
		Task<bool> SignUp(string newUserEmail, string newUserPassword, bool autoCreateProfile = false);
	}
}
