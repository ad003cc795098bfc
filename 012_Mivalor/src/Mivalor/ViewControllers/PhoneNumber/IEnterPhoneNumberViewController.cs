/*
 * Declares IsCommingFromSettings, which takes one boolean flag and returns nothing.
 */
namespace Mivalor.ViewControllers.PhoneNumber
{
	public interface IEnterPhoneNumberViewController
	{
		void IsCommingFromSettings(bool isSettings);
	}
}
