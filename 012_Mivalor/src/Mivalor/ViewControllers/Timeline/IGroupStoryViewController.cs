/*
 * Declares loading a MultiNetworkPostBase and a parameterless CloseChannel call.
 */
using Bellalix.Models.Views;

namespace Mivalor.ViewControllers.Timeline
{
	public interface IGroupStoryViewController
	{
		void Load(MultiNetworkPostBase channel);

		void CloseChannel();
	}
}
