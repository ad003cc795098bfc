/*
 * Generic contract that takes a download manager of type T and a DownloadItem, and exposes an
 * event whose argument is a DownloadItem.
 */
using System;

namespace Bellalix.Services.Download
{
    public interface IDownloadCompleted<T>
    {
        event EventHandler<DownloadItem> OnDownloadCompleted;

        void Initialize(T downloadManager);

        void SetDownloadTaskService(T downloadManager);

        void SetDownloadItem(DownloadItem downloadItem);
    }
}
