/*
 * Named data object with a skippable flag and an ordered list of media items.
 */
using System.Collections.Generic;

namespace Evlalin.Main.Playback
{
	public interface  IPlaylist : IDataObject
	{
		string	Name{ get; set; }
		bool	Skippable{ get; set; }
		List<IMedia>	Media{ get; }
	}
}
