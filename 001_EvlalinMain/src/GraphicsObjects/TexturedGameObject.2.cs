using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.GraphicsObjects
{
    /// <summary>
    /// A game object that draws one texture stretched over its own native rectangle.
    /// </summary>
    public class TexturedGameObject : GameObject
    {
        public const string ARG_Texture = "Texture";
        Rectangle _drawRec;
        Texture2D _texture;

        public TexturedGameObject(IEvlalinLayer layer) : base(layer)
        { }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            // Reads the exact "Texture" key. Failure throws, reporting the given value or noting
            // that none was given.
            _texture = Configurable.InitTexture(args, ARG_Texture, _engine);
            if (_texture == null)
                throw new Exception($"Could not find texture for {nameof(TexturedGameObject)} '{ (args.ContainsKey(ARG_Texture) ? args[ARG_Texture]: "No Texture provided") }'");
            Size();
        }

        public override void Size()
        {
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, Width, Height));
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            // Resized every update so position, size and camera changes are applied before Draw.
            Size();
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            drawArgs.SpriteBatch.Draw(_texture, _drawRec, null, Color.White, Rotation, Vector2.Zero, SpriteEffects.None, Z);
        }
    }
}
