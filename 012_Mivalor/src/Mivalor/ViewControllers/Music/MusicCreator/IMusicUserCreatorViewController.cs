/*
 * Declares a Load call that takes a track id and an image URL.
 */
namespace Mivalor.ViewControllers.Music.MusicCreator
{
	public interface IMusicUserCreatorViewController
	{
		void Load (string trackId, string imageUrl);
	}
}
