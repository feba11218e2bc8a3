/*
 * Abstracts file access: opens a stream for a given path.
 */
using System.IO;

namespace Evlalin.Main
{
    public interface IFileSystem
    {
        Stream GetFileStream(string path);
    }
}
