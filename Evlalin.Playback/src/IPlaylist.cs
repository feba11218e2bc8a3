/*
 * Contract for a named playlist that exposes its media items and a skip flag.
 */
using Evlalin.Main;
using System.Collections.Generic;

namespace Evlalin.Playback
{
    public interface IPlaylist : IDataObject
    {
        string Name { get; set; }
        bool Skippable { get; set; }
        List<IMedia> Media { get; }
                  
    }
}
