using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Evlalin.Main.RenderComponents
{
    /// <summary>
    /// Sprite draw arguments for the SpriteBatch draw method.
    /// </summary>
    public class SpriteDrawArgs
    {
        /// <summary>
        /// Draw does nothing while Texture is null.
        /// </summary>
        public Texture2D Texture { get; set; }
        public Rectangle DestinationRec { get; set; }
        /// <summary>
        /// Null draws the whole texture.
        /// </summary>
        public Rectangle? SourceRec { get; set; }
        public Color Color { get; set; }
        public float Rotation { get; set; }
        public Vector2 Origin { get; set; }
        public SpriteEffects SpriteEffect { get; set; }
        public float ZLayer { get; set; }

        public SpriteDrawArgs()
        {
            // White means no tint.
            Color = Color.White;
            Origin = Vector2.Zero;
            SpriteEffect = SpriteEffects.None;
            ZLayer = 0f;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Texture != null)
            {
                spriteBatch.Draw(Texture, DestinationRec, SourceRec, Color, Rotation, Origin, SpriteEffect, ZLayer);
            }
        }
    }
}
