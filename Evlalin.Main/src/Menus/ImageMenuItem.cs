/*
 * A menu item that draws one texture stretched into a fixed native-size box. Initialize loads the
 * texture and rejects a zero Height, a zero Width or a missing image; a parent layout then calls
 * SetPosition, which caches the box in screen coordinates for Draw. GetHeight and GetWidth report
 * the configured size for parents to stack.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Evlalin.Main.Menus
{
    public class ImageMenuItem : GameObject, IMenuItem
    {
        private Texture2D _image = null;
        /// <summary>
        /// Stays an empty rectangle until SetPosition runs.
        /// </summary>
        private Rectangle _drawRec;

        public const string ARG_Image = "Image";

        public ImageMenuItem(IEvlalinLayer layer)
            : base(layer) { }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _image = Configurable.InitTexture(args, ARG_Image, _engine);

            if (Height == 0)
                throw new ArgumentNullException(String.Format("A ImageMenuItem requries an int '{0}' argument ",
                    ARG_Height));
            if (Width == 0)
                throw new ArgumentNullException(String.Format("A ImageMenuItem requries an int '{0}' argument ",
                    ARG_Width));
            if (_image == null)
                throw new ArgumentNullException(String.Format("A ImageMenuItem requries a Texture2D '{0}' argument ",
                    ARG_Image));
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            // The source is the whole texture, drawn at fixed depth 1 rather than Z.
            drawArgs.SpriteBatch.Draw(_image,
                _drawRec,
                new Rectangle(0, 0, _image.Width, _image.Height),
                Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
        }

        public int GetHeight()
        {
            return Height;
        }

        public int GetWidth()
        {
            return Width;
        }

        public void SetPosition(int x, int y, int availableWidth)
        {
            X = x;
            Y = y;
            // availableWidth is ignored, so the item keeps its configured Width.
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, Width, Height));
        }
    }
}
