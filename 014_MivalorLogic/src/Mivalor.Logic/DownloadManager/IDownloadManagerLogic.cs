/*
 * Declares download control: stop, pause, cache and destination folder setters, cache clearing,
 * and an event that reports each downloaded track as a string.
 */
using System;

namespace Mivalor.Logic.DownloadManager
{
	public interface IDownloadManagerLogic
	{
		void Stop();
		void Pause();
		void SetCacheFolder(string path);
		void SetDestinationFolder(string path);
		void ClearCache();

		event EventHandler<string> OnTrackDownloaded;
	}
}
