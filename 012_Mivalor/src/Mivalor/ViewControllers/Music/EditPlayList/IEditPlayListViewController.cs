/*
 * Declares a single Load call that takes a Channel.
 */
using Bellalix.Models.Channels;

namespace Mivalor.ViewControllers.Music.EditPlayList
{
	public interface IEditPlayListViewController
	{
		void Load (Channel channel);
	}
}
