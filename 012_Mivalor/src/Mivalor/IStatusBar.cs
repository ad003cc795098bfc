/*
 * Declares two calls, one hiding and one showing the status bar.
 */
namespace Mivalor
{
	public interface IStatusBar
	{
		void HideStatusBar ();

		void ShowStatusBar ();
	}
}
