/*
 * Manages the downloaded .hzl track files in the app's personal folder: it deletes them, with or
 * without first stopping downloads and clearing the offline cache, and reports their total size in
 * whole megabytes. It also supplies a crash-report listener that lets reports upload without
 * asking the user.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Webkit;
using Mivalor.Logic;
using XLabs.Ioc;

namespace Mivalor.Droid.Operations
{
    public static class LocalFiles
    {
        /// <summary>
        /// Stops the download manager, waits 200 ms, deletes every *.hzl file, then clears the
        /// offline manager's cache. As an async void method it hands control back to its caller at
        /// the await, before any file is deleted.
        /// </summary>
        public static async void DeleteTracks()
        {

            Resolver.Resolve<Mivalor.Logic.DownloadManager.IDownloadManagerLogic>().Stop();

            await Task.Delay(200);

            DirectoryInfo downloadDirectory = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            var files = downloadDirectory.GetFiles("*.hzl");
            foreach (FileInfo file in downloadDirectory.GetFiles("*.hzl"))
            {
                file.Delete();
            }
            Resolver.Resolve<Bellalix.Channels.Logic.Music.Offline.IOfflineManager>().ClearCache();
        }

        /// <summary>
        /// Deletes the same *.hzl files as DeleteTracks but leaves downloads running and the
        /// offline cache untouched; sender is not read.
        /// </summary>
        public static void DeleteTracksOnly(object sender)
        {
            DirectoryInfo downloadDirectory = new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
            foreach (FileInfo file in downloadDirectory.GetFiles("*.hzl"))
            {
                file.Delete();
            }
        }

        public static long GetCacheSize()
        {
            long sizeFile = 0;
            string[] files = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "*.hzl");
            foreach (var file in files)
            {
                FileInfo fileInfo = new FileInfo(file);

                sizeFile = sizeFile + fileInfo.Length;
            }

            // Integer division truncates to whole megabytes: 5,500,000 bytes gives 5, and anything
            // under 1,048,576 bytes gives 0.
            sizeFile = sizeFile / (1024 * 1024);

            return sizeFile;
        }

    }

    /// <summary>
    /// Returning true makes the crash manager send stored crash reports without prompting the user.
    /// </summary>
    public class CrashManagerAndroidListener : HockeyApp.Android.CrashManagerListener
    {
        public override bool ShouldAutoUploadCrashes()
        {
            return true;
        }
    }
}
