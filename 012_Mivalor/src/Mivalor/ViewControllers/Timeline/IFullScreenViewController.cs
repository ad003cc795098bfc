/*
 * Declares loading a PostBase with an optional integer type that defaults to 0.
 */
using Bellalix.Models.Views;

namespace Mivalor.ViewControllers.Timeline
{
	public interface IFullScreenViewController
	{
		void Load (PostBase post, int type = 0);
	}
}
