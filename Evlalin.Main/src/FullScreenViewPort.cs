/*
 * A viewport that returns native coordinates unchanged as screen coordinates; its size and Scale
 * are only stored.
 */
using Microsoft.Xna.Framework;
using System;

namespace Evlalin.Main
{
    public class FullScreenViewPort : IViewport
    {
        public int ViewportWidth { get; set; }
        public int ViewportHeight { get; set; }

        public int Scale { get; set; }

        public Tuple<int, int> ConvertNativeToScreen(int x, int y)
        {
            return new Tuple<int, int>(x, y);
        }
    }
}
