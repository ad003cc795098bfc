/*
 * Declares Login with or without an email string, plus SignUp.
 */
namespace Mivalor.ViewControllers.OnBoarding
{
	public interface ISignUpViewController
	{
		void Login ();
		void SignUp ();
		void Login (string email);
	}
}
