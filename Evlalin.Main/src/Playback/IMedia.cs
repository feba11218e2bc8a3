/*
 * Data object for one playable item: skippable flag, duration, Order value, and drawing into a
 * given size.
 */
namespace Evlalin.Main.Playback
{
	public interface IMedia : IDataObject
	{
		bool Skippable { get; set; }
		double Duration { get; set; } // in milliseconds

		int Order { get; set; } 

		void Draw( DrawArgs drawArgs, int width, int height );
	}
}
