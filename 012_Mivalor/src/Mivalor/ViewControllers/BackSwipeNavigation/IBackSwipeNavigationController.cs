/*
 * Declares showing the timeline for a Channel and hiding it again.
 */
using Bellalix.Models.Channels;

namespace Mivalor.ViewControllers.BackSwipeNavigation
{
	public interface IBackSwipeNavigationController
	{
		void ShowTimeLine (Channel channel);

		void HideTimeLine ();
	}
}
