/*
 * Declares a single Load call that takes the current Channel.
 */
using Bellalix.Models.Channels;

namespace Mivalor.ViewControllers.OnBoarding
{
	public interface ICustomizeChannelViewController
	{
		void Load(Channel currentChannel);
	}
}
