/*
 * Contract for one playlist item: its skip flag, order and duration, and how it draws itself into
 * a given width and height.
 */
using Evlalin.Main;

namespace Evlalin.Playback
{
    public interface IMedia : IDataObject
    {
        bool Skippable { get; set; }
        double Duration { get; set; }
        int Order { get; set; }
        void Draw(DrawArgs drawArgs, int width, int height);
    }
}
