/*
 * Declares IsCommingFromSettings, which takes one boolean flag and returns nothing.
 */
namespace Mivalor.ViewControllers.PhoneNumber
{
	public interface IEnterCodeNumberViewController
	{
		void IsCommingFromSettings (bool isSettings);
	}
}
