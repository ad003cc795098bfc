/*
 * Declares a single Load method that receives a Channel.
 */
using Bellalix.Models.Channels;

namespace Mivalor.ViewControllers.Timeline
{
	public interface ITimelineViewController
	{
		void Load(Channel channel);
	}
}
