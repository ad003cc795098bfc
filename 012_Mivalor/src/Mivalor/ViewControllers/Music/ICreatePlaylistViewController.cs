/*
 * Declares loading by track id and image URL, plus an OnCloseParent event.
 */
using System;

namespace Mivalor.ViewControllers.Music
{
	public interface ICreatePlaylistViewController
	{
		event EventHandler OnCloseParent;

		void Load(string trackId, string imageUrl);
	}
}
