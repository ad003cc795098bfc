/*
 * Declares a downloader. Files are added by id and URL, the run is driven by Start, Pause, Resume
 * and Stop, and results come through OnFinishDownloadProcess as a DownloadCompleteItem.
 */
using Bellalix.Models.Download;
using System;

namespace Bellalix.Services.Download
{
    public interface IDownloadService
    {
        event EventHandler<DownloadCompleteItem> OnFinishDownloadProcess;

        bool IsRunning();

        void Start();

        void Pause();

        void Stop();

        void AddFile(string id, string url);

        void Resume();

        void SetDestinationFolder(string path);

        void SetExternalCacheFolder(string path);
    }
}
