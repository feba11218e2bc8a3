/*
 * Bar holding a current value out of a total, plus FastSetValue as another setter.
 */
using Microsoft.Xna.Framework;

namespace Evlalin.Main.Menus
{
	public interface IPercentBar
	{
		int Total { get; set; }
		int CurrentValue { get; set; }

		void FastSetValue(int value);
	}
}
