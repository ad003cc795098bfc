/*
 * Declares a single Load call that takes a Channel.
 */
using Bellalix.Models.Channels;
using Mivalor.ViewControllers.OnBoarding;

namespace Mivalor.ViewControllers.OnBoarding
{
	public interface IGettingStartedViewController
	{
		void Load(Channel channel);
	}
}
