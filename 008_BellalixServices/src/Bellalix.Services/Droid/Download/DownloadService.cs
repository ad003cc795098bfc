/*
 * Downloads one file at a time through the Android DownloadManager. Each download goes into an
 * external-storage cache folder and moves to a destination folder once it completes. The
 * constructor wires a shared download-complete receiver to this service: it registers the receiver
 * for the system broadcast and subscribes to its event. AddFile replaces the current item and
 * enqueues it at once. OnDownloadCompleted checks the cached file and either moves it or reports
 * failure through OnFinishDownloadProcess. SetExternalCacheFolder and SetDestinationFolder must be
 * called before Start or AddFile, since every path is built from them.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Bellalix.Models.Download;
using Bellalix.Services.Download;

namespace Bellalix.Services.Droid.Download
{
    public class DownloadService : IDownloadService
	{
		private DownloadManager downloadManager;
		private readonly IDownloadCompleted<DownloadManager> downloadCompleted;
		private EventHandler<DownloadCompleteItem> onFinishDownloadProcess;
		/// <summary>
		/// These flags only govern whether Start clears the cache; AddFile enqueues regardless of
		/// them.
		/// </summary>
		private bool isPaused;
		private bool isRunning;
		private long downloadId;
		/// <summary>
		/// Relative to the external storage root, matching SetDestinationInExternalPublicDir, which
		/// places files under that root.
		/// </summary>
		private string cacheFolder;
		private string destinationFolder;
	    private string userAgent;
		private DownloadItem downloadItem;

        event EventHandler<DownloadCompleteItem> IDownloadService.OnFinishDownloadProcess
        {
            add
            {
                onFinishDownloadProcess += value;
            }

            remove
            {
                onFinishDownloadProcess -= value;
            }
        }

        public DownloadService(IDownloadCompleted<global::Android.App.DownloadManager> downloadCompleted)
		{
			this.downloadCompleted = downloadCompleted;
		    // The same manager instance is given to the receiver so its status query looks in the
		    // queue this service enqueues into.
		    downloadManager = (DownloadManager)Application.Context.GetSystemService(Context.DownloadService);
			this.downloadCompleted.Initialize(downloadManager);
			// Registered on the application context, so the receiver stays registered beyond any
			// single activity.
			Application.Context.RegisterReceiver((BroadcastReceiver)downloadCompleted, new IntentFilter(DownloadManager.ActionDownloadComplete));
		    this.downloadCompleted.OnDownloadCompleted += OnDownloadCompleted;
		    // The WebView's user agent string is sent with each download request.
		    userAgent = new WebView(Application.Context).Settings.UserAgentString;
		}

		public void Start()
		{
			// Runs once per stopped state. Leftover .hzl files in the cache are downloads that
			// never finished, so they are deleted before new ones start.
			if (!isRunning && !isPaused)
			{
				//aqui en el siguiente foreach se limpian los archivos cacheados que no se completaron en el momento que se descargaban
				try
				{
					var directoryInfo = new DirectoryInfo(global::Android.OS.Environment.ExternalStorageDirectory + "/" + cacheFolder);
					// A missing cache folder throws here; the catch only logs it, and the service
					// is still marked running.
					foreach (var file in directoryInfo.GetFiles("*.hzl"))
					{
						file.Delete();
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("Exception Start Download Service " + ex.ToString());
				}
				isRunning = true;
			}
		}

		public void Pause()
		{
			isPaused = true;
		}

		/// <summary>
		/// Both branches clear the pause and call Start, which clears the cache only if the service
		/// is not already running.
		/// </summary>
		public void Resume()
		{
			if (isPaused)
			{
				isPaused = false;
				Start();
			}
			else if (!isRunning)
			{
				isPaused = false;
				Start();
			}
		}

		public virtual void Stop()
		{
			isPaused = false;
		    downloadItem = null;
            isRunning = false;
		}

		public virtual void AddFile(string id, string url)
		{
			// Only one item is tracked; a second AddFile before completion replaces the item that
			// the receiver will compare against.
			downloadItem = new DownloadItem(id, string.Empty, url);
			Download();
		}

		public bool IsRunning()
		{
			return isRunning;
		}

		public void SetDestinationFolder(string path)
		{
			destinationFolder = path;
		}

		public void SetExternalCacheFolder(string path)
		{
			cacheFolder = path;
		}


		private void Download()
		{

			if (downloadItem.Url != null)
			{
				// If the destination already holds the file, success is reported at once without
				// enqueuing.
				if (!File.Exists(destinationFolder + "/" + downloadItem.Id + ".hzl"))
				{
                    downloadCompleted.SetDownloadItem(downloadItem);
				    var request = new DownloadManager.Request(global::Android.Net.Uri.Parse(downloadItem.Url)).AddRequestHeader("user-agent", userAgent);
					request.SetTitle("Downloading...");
					// The name is the item id plus .hzl. OnDownloadCompleted and Start rebuild
					// this same path from the external storage root and the cache folder.
					request.SetDestinationInExternalPublicDir(cacheFolder, downloadItem.Id + ".hzl");
					// The returned id is cast to int, stored as text in Location, and compared by
					// DownloadCompleted against the broadcast's id.
					downloadId = downloadManager.Enqueue(request);
					//Convert long to int, next line
					downloadItem.Location = ((int)downloadId).ToString();
				}
				else
				{
					onFinishDownloadProcess?.Invoke(this, new DownloadCompleteItem(downloadItem.Id, true));
				}
			}
			else
			{
				onFinishDownloadProcess?.Invoke(this, new DownloadCompleteItem(downloadItem.Id, false));
			}
		}

		private void OnDownloadCompleted(object sender, DownloadItem downloadedItem)
		{
			// An empty Id is the receiver's failure signal, so it goes straight to a failed
			// result.
			if (!string.IsNullOrEmpty(downloadedItem.Id))
			{
				try
				{
					DateTime t1 = DateTime.Now;
					bool errorPage = false;
					int counter = 0;
					using (StreamReader sr = new System.IO.StreamReader(Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory + "/" + cacheFolder + "/" + downloadedItem.Id + ".hzl")))
					{
						string line;
						// Reads at most the first five lines. A line that is exactly "<html>"
						// marks the download as an error page rather than the expected content.
						while ((line = sr.ReadLine()) != null && counter < 5)
						{
							counter++;
							if (line == "<html>")
							{
								errorPage = true;
								break;
							}
						}
					}
					Console.WriteLine("OnDowloadComplete " + (DateTime.Now - t1).TotalSeconds);
					if (errorPage)
					{
						onFinishDownloadProcess?.Invoke(this, new DownloadCompleteItem(downloadedItem.Id, false));
					}
					else
					{
						// When the destination already has the file, the cached copy is left in
						// place, and the next Start deletes it.
						if (!File.Exists(Path.Combine(destinationFolder + "/" + downloadedItem.Id + ".hzl")))
						{
							File.Move(
								Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory + "/" + cacheFolder + "/" + downloadedItem.Id + ".hzl"),
								Path.Combine(destinationFolder + "/" + downloadedItem.Id + ".hzl"));
						}

						onFinishDownloadProcess?.Invoke(this, new DownloadCompleteItem(downloadedItem.Id, true));
					}
				}
				catch (Exception ex)
				{
					// Any failure while reading or moving the file is reported as an unsuccessful
					// download for that id.
					onFinishDownloadProcess?.Invoke(this, new DownloadCompleteItem(downloadedItem.Id, false));
					Console.WriteLine("Exception Download Complete " + ex.ToString());
				}
			}
			else
			{
				onFinishDownloadProcess?.Invoke(this, new DownloadCompleteItem(downloadedItem.Id, false));
			}
		}
	}
}
