/*
 * Declares SetEmail, which takes one email string and returns nothing.
 */
namespace Mivalor.ViewControllers.OnBoarding
{
	public interface ISignInViewController
	{
		void SetEmail (string email);
	}
}
