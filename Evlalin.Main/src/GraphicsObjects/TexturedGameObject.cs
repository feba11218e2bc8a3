/*
 * Draws one configured texture over the object's native-space rectangle. Initialize loads the
 * texture from the "Texture" arg and throws if it is missing. Size converts X, Y, Width and Height
 * to a screen rectangle, and Update calls Size every frame so moves and resizes show in the next
 * Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.GraphicsObjects
{
    //Config Args
    //required - Texture
    public class TexturedGameObject : GameObject
    {
        public const string ARG_Texture = "Texture";

        private Rectangle _drawRec;
        private Texture2D _texture;

        public TexturedGameObject(IEvlalinLayer layer) : base(layer)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _texture = Configurable.InitTexture(args, ARG_Texture, _engine);
            if (_texture == null)
                throw new Exception(string.Format("Could not find texture for TexturedGameObject '{0}'", args.ContainsKey(ARG_Texture)?args[ARG_Texture]:"No Texture provided"));
            Size();
        }

        public override void Size()
        {
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, Width, Height));

        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            Size();
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            // Rotation turns about the rectangle's top-left corner, since the origin is
            // Vector2.Zero, and Z is the layer depth.
            drawArgs.SpriteBatch.Draw(_texture, _drawRec, null, Color.White, Rotation, Vector2.Zero, SpriteEffects.None, Z);
        }

    }
}
