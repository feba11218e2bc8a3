using System.IO;

namespace Evlalin.Main
{
    /// <summary>
    /// Third party application must implement this interface and register an 
    /// instance of it with Evlalin in order to loading the config files.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        ///  Returns a Stream object for reading.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        Stream GetFileStream(string path);
    }

}
