/*
 * Declares a single Load method that receives a Channel model.
 */
using Bellalix.Models.Channels;

namespace Mivalor.ViewControllers.OnBoarding
{
	public interface IPreviewChannelViewController
	{
		void Load(Channel channel);
	}
}
