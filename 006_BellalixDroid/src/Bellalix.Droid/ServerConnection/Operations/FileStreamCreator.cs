/*
 * Opens a file read-only for sending as an upload, lets other readers open it at the same time,
 * and names the disposition "attachment".
 */
using Bellalix.ServerConnection.Operations;
using System.IO;

namespace Bellalix.ServerConnection.Droid.Operations
{
    public class FileStreamCreator : IFileStreamCreator
    {
        public string AttachmentDisposition => "attachment";

        public Stream Create(string filename)
        {
            return new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
    }
}
