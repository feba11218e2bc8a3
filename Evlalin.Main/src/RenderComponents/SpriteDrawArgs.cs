/*
 * Holds the settings of one SpriteBatch draw call, so a component can build them once and change
 * only what differs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.RenderComponents
{
	public class SpriteDrawArgs
	{
		public Texture2D Texture { get; set; } // If Null, do not draw
		public Rectangle DestinationRec { get; set; }
		public Rectangle? SourceRec { get; set; }
		public Color Color { get; set; }
		public float Rotation { get; set; } // In radians
		public Vector2 Origin { get; set; } // Use with Rotation
		public SpriteEffects SpriteEffect { get; set; }
		public float ZLayer { get; set; }

		public SpriteDrawArgs()
		{
			Color = Color.White;
			Origin = Vector2.Zero;
			SpriteEffect = SpriteEffects.None;
			ZLayer = 0.0f;
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			// A null texture draws nothing, and a null SourceRec draws the whole texture.
			if(Texture != null)
			{
				spriteBatch.Draw(Texture, DestinationRec, SourceRec, Color, Rotation, Origin,
					SpriteEffect, ZLayer);
			}
		}
	}
}
