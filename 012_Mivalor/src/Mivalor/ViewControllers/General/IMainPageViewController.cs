/*
 * Declares one navigation call, GoEnterPhoneNumber, which takes no arguments.
 */
namespace Mivalor.ViewControllers.General
{
	public interface IMainPageViewController
	{
		void GoEnterPhoneNumber();
	}
}
