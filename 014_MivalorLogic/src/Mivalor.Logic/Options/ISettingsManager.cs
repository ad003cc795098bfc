/*
 * Declares a single getter for a support email address.
 */
namespace Mivalor.Logic.Options
{
	public interface ISettingsManager
	{
		string GetSupportEmail();
	}
}
