/*
 * Handles the system download-complete broadcast. It looks up the finished download's status
 * through the DownloadManager passed to Initialize, then raises OnDownloadCompleted.
 * DownloadService registers this instance as the receiver and calls SetDownloadItem before each
 * enqueue. The event therefore carries the pending item when the status and id match, and
 * otherwise an item with an empty Id. The subscriber treats an empty Id as a failed download.
 */
using System;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Bellalix.Services.Download;

namespace Bellalix.Services.Droid.Download
{
    [BroadcastReceiver]
    public class DownloadCompleted : BroadcastReceiver, IDownloadCompleted<DownloadManager>
    {
        /// <summary>
        /// Backing delegate for the explicitly implemented interface event, so handlers can be
        /// added only through the interface.
        /// </summary>
        private EventHandler<DownloadItem> onDownloadComplete;
        private DownloadManager downloadManager;
        private DownloadItem downloadItem;

        event EventHandler<DownloadItem> IDownloadCompleted<DownloadManager>.OnDownloadCompleted
        {
            add
            {
                onDownloadComplete += value;
            }

            remove
            {
                onDownloadComplete -= value;
            }
        }

        /// <summary>
        /// Must run before any broadcast arrives, because OnReceive queries through this manager.
        /// </summary>
        public void Initialize(DownloadManager downloadManager)
        {
            this.downloadManager = downloadManager;
        }


        public override void OnReceive(Context context, Intent intent)
        {
            DateTime t1 = DateTime.Now;  

            string action = intent.Action;
            int status = 0;

            // Other broadcast actions fall through and only log the elapsed time.
            if (DownloadManager.ActionDownloadComplete.Equals(action))
            {
                // A missing extra yields -1, which matches no row, so status stays 0 and the
                // failure branch runs.
                long downloadId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, -1);

                var query = new DownloadManager.Query();
                query.SetFilterById(new long[] { downloadId });

                var c = downloadManager.InvokeQuery(query);
                if (c.Count != 0)
                {
                    c.MoveToFirst();
                    status = c.GetInt(c.GetColumnIndex(DownloadManager.ColumnStatus));
                }

                Console.WriteLine("BeforeOnReceive " + (DateTime.Now - t1).TotalSeconds);

                // Success needs three things: a pending item, a status of 8, and a Location equal
                // to the broadcast id. For id 42, Location "42" matches "42".
                if (downloadItem != null && status == 8 && downloadItem.Location == downloadId.ToString())
                {
                    onDownloadComplete?.Invoke(this, downloadItem);
                }
                else
                {
                    // Empty Id and Location mark the result as failed, and the URL is kept when an
                    // item is pending.
                    onDownloadComplete?.Invoke(this, new DownloadItem(string.Empty, string.Empty, downloadItem?.Url));
                }
            }


            Console.WriteLine("OnReceive " + (DateTime.Now - t1).TotalSeconds);
            
        }

        public void SetDownloadItem(DownloadItem downloadItem)
        {
            this.downloadItem = downloadItem;
        }

        public void SetDownloadTaskService(DownloadManager downloadManager)
        {
        }
    }
}
