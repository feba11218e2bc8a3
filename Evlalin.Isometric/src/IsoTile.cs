/*
 * Declares a grid-positioned tile contract and a textured game object that draws one texture into
 * a cached screen rectangle. Both Size overloads recompute that rectangle through the engine's
 * native-to-screen conversion, so Draw only reuses it. The parameterless overload uses the
 * object's own position and dimensions; the other derives them from grid coordinates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;
using System.Collections.Generic;

namespace Evlalin.Isometric
{
    public interface IIsoTile
    {
        int X { get; set; }
        int Y { get; set; }
        void Size(int tileSize, int xOffset, int yOffset);
    }

    public class IsoTile : GameObject, IIsoTile
    {
        /// <summary>
        /// Screen-space rectangle set by either Size method and reused by every Draw.
        /// </summary>
        private Rectangle _drawRec;

        public const string ARG_Texture = "Texture";
        private Texture2D _texture = null;

        public IsoTile(IEvlalinLayer layer) : base(layer)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _texture = Configurable.InitTexture(args, ARG_Texture, _engine);
            Size();
        }

        public override void Size()
        {
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, Width, Height));
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            // Z is passed as the layer depth, so how tiles stack depends on the SpriteBatch sort
            // mode the caller began with.
            drawArgs.SpriteBatch.Draw(_texture, _drawRec, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Z);
        }

        /// <summary>
        /// With tileSize 32, offsets (10, 20) and grid position (2, 3), the native rectangle is
        /// (74, 116, 32, 32) before conversion.
        /// </summary>
        public void Size(int tileSize, int xOffset, int yOffset)
        {
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X * tileSize + xOffset, Y * tileSize + yOffset, tileSize, tileSize));
        }
    }
}
