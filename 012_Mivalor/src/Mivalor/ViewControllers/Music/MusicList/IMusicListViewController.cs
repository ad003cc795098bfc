/*
 * Declares a single Load call that takes a MultiNetworkPostBase.
 */
using Bellalix.Models.Views;

namespace Mivalor.ViewControllers.Music.MusicList
{
	public interface IMusicListViewController
	{
		void Load(MultiNetworkPostBase multiNetworkPostBase);
	}
}
