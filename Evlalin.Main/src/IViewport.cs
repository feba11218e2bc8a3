/*
 * Exposes the viewport's width and height and converts native coordinates to a screen-coordinate
 * tuple.
 */
using System;
namespace Evlalin.Main
{
	public interface IViewport
	{
		int ViewportWidth
		{
			get;
		}

		int ViewportHeight
		{
			get;
		}

		Tuple<int, int>	ConvertNativeToScreen(int x, int y);
	}
}
