/*
 * Declares one parameterless call, SetUpChangePhoneNumber, that returns nothing.
 */
namespace Mivalor.ViewControllers.Subscription
{
	public interface IValidatePhoneViewController
	{
		void SetUpChangePhoneNumber();
	}
}
