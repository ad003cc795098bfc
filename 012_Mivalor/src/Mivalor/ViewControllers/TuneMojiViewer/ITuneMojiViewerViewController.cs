/*
 * Declares loading a TuneMoji, closing its player through a call, and an OnClose event.
 */
using System;
using Bellalix.Models.Server.TuneMojis;

namespace Mivalor.ViewControllers.TuneMojiViewer
{
	public interface ITuneMojiViewerViewController
	{
		void LoadTuneMoji (TuneMoji tuneMoji);

		void CloseTunemojiPlayerEvent();

		event EventHandler OnClose;
	}
}
