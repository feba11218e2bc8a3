/*
 * Bundles what a draw handler needs for one frame; EvlalinLayer.Draw fills every member except
 * Viewport.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main
{
    public class DrawArgs
    {
        public GameTime GameTime { get; set; }
        public IViewport Viewport { get; set; }
        public SpriteBatch SpriteBatch { get; set; }
        public GraphicsDevice GraphicsDevice { get; set; }
    }
}
