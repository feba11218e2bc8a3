/*
 * A fixed-size menu item that draws one texture stretched over its Width and Height. Initialize
 * requires the image and a nonzero Width and Height, and SetPosition computes the screen rectangle
 * that Draw uses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;

namespace Evlalin.Menus
{
    public class ImageMenuItem : GameObject, IMenuItem
    {
        Rectangle _drawRec;

        public const string ARG_Image = "Image";

        Texture2D _image = null;

        public ImageMenuItem(IEvlalinLayer layer) : base(layer) { }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _image = InitTexture(args, ARG_Image, base._engine);

            // Width and Height are read by base.Initialize; a zero for either is rejected here, as
            // is a missing image.
            if (Height == 0)
                throw new ArgumentNullException(String.Format("A ImageMenuItem requries an int '{0}' argument "
                    ,"Height"));

            if (Width == 0)
                throw new ArgumentNullException(String.Format("A ImageMenuItem requries an int '{0}' argument "
                    ,"Width"));

            if(_image == null)
                throw new ArgumentNullException(String.Format("A ImageMenuItem requries a Texture2D '{0}' argument "
                    ,ARG_Image));
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);

            // The whole texture is the source, stretched into _drawRec at a fixed layer depth of
            // 1.0. _drawRec stays empty until SetPosition runs.
            drawArgs.SpriteBatch.Draw(_image,
            _drawRec,
            new Rectangle(0, 0, _image.Width, _image.Height),
            Color.White, 0, Vector2.Zero, SpriteEffects.None, 1.0f);
        }

        public int GetHeight()
        {
            return Height;
        }

        public int GetWidth()
        {
            return Width;
        }

        /// <summary>
        /// availableWidth is ignored, so the image starts at x with no centring.
        /// </summary>
        public void SetPosition(int x, int y, int availableWidth)
        {
            this.X = x;
            this.Y = y;
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, Width, Height));
        }
    }
}
