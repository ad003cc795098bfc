/*
 * Declares a single parameterless Register method that returns nothing.
 */
namespace Mivalor
{
	public interface IViewsRegistrationManager
	{
		void Register ();
	}
}
