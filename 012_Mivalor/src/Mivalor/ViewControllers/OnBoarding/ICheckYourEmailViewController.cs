/*
 * Declares SetEmail, which passes one email string and returns nothing.
 */
namespace Mivalor.ViewControllers.OnBoarding
{
	public interface ICheckYourEmailViewController
	{
		void SetEmail (string email);
	}
}
