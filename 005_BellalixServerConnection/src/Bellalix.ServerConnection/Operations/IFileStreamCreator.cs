/*
 * Create returns a Stream for a given file name, next to a read-only AttachmentDisposition string.
 */
using System.IO;

namespace Bellalix.ServerConnection.Operations
{
    public interface IFileStreamCreator
    {
        string AttachmentDisposition { get; }

        Stream Create(string filename);
    }
}
