using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Evlalin.Main.GraphicsObjects
{
    /// <summary>
    /// This object will draw a background image (Texture2D) scaled to the windows size.
    /// 
    /// It was primarily design for the initial file load background, but it could be used
    /// in other situations as well.
    /// 
    /// This can be used to scale the background images that are currently used, and we do not need each background image
    /// to have a different size, since all their work will be scaled appropriately by this object.
    /// </summary>
    public class ScaledBackgroundImage : GameObject
    {
        public const string ARG_Textrue = "Texture";
        /// <summary>
        /// Covers the whole native area converted to screen size, placed at the engine's letterbox
        /// offsets, whatever the object's own position.
        /// </summary>
        Rectangle _drawRec;

        protected Texture2D _imageBkg = null;

        public ScaledBackgroundImage(IEvlalinLayer layer) : base(layer)
        { }

        /// <summary>
        /// Load the texture name passed into the arg collection, and if found, size it based on the layer configuration.
        /// </summary>
        /// <param name="args"></param>
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _imageBkg = Configurable.InitTexture(args, ARG_Textrue, _engine);
            if (_imageBkg == null)
                throw new ArgumentException("Did not receive or could not find the texture.");
            Size();
        }

        /// <summary>
        /// Override this method in order to set the draw rectangle appropriately.. uses
        /// the engine to calculate this based on the arguments passed in on initialization.
        /// </summary>
        public override void Size()
        {
            // The rectangle depends only on engine settings, so calling Size again after a window
            // or scale change refreshes it.
            base.Size();
            _drawRec = new Rectangle(_engine.HorizontalOffset, _engine.VerticalOffset, _engine.ConvertHorizontalNativePixelToScreen(_engine.NativeWidth),
                _engine.ConvertVerticalNativePixelToScreen(_engine.NativeHeight));
        }

        /// <summary>
        /// This method just calls the overload to use the already generated 
        /// draw rectangle values. All sizing is done inside the engine configuration so
        /// all that is really needed is to send the calculated draw rectangle and image 
        /// to draw to the SpriteBatch.Draw() method.
        /// </summary>
        /// <param name="drawArgs"></param>
        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            drawArgs.SpriteBatch.Draw(_imageBkg, _drawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
        }
    }
}
