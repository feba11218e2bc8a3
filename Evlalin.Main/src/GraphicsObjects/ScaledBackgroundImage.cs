using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.GraphicsObjects
{
    /// <summary>
    /// Loads a texture specified by a key in the config with "~file path" and will stretch it to fit the native resolution of the games.
    /// </summary>
    public class ScaledBackgroundImage : GameObject
    {
        public const string ARG_Texture = "Texture";

        //Used to Stretch
        protected Texture2D _imageBkg = null;
        private Rectangle _drawRec;

        public ScaledBackgroundImage(IEvlalinLayer layer) : base(layer)
        {
            
        }


        //Args: must contain the key for Texture2D 
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _imageBkg = Configurable.InitTexture(args, ARG_Texture, _engine);
            if (_imageBkg == null)
                throw new ArgumentException("Did not receive or could not find the texture.");
            Size();
        }

        public override void Size()
        {
            base.Size();
            // Covers the whole native area scaled to the screen, starting at the layer offsets
            // plus the camera offsets. This is only recomputed when Size runs, which happens at
            // Initialize here.
            _drawRec = new Rectangle(_engine.HorizontalOffset + _engine.CameraXOffset, _engine.VerticalOffset + _engine.CameraYOffset, _engine.ConvertHorizontalNativePixelToScreen(_engine.NativeWidth), _engine.ConvertVerticalNativePixelToScreen(_engine.NativeHeight));
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            // Rotation is fixed at 0, and Z sets the layer depth against other sprites.
            drawArgs.SpriteBatch.Draw(_imageBkg, _drawRec, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Z);
        }
    }
}
