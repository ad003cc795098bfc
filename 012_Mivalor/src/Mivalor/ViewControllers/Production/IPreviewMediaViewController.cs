/*
 * Declares LoadMedia, which receives a MediaItem from the Channels server models.
 */
using Bellalix.Models.Server.Channels;

namespace Mivalor.ViewControllers.Production
{
	public interface IPreviewMediaViewController
	{
		void LoadMedia(MediaItem mediaItem);
	}
}
