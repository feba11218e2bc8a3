/*
 * Gives IFileSystem callers a read-write FileStream, creating the file when absent.
 */
using System.IO;
using Evlalin.Main;

namespace TheSale.Windows
{
    public class FileSystemLayer : IFileSystem
    {
        public Stream GetFileStream(string path)
        {
            return new FileStream(path, FileMode.OpenOrCreate);
        }
    }
}
