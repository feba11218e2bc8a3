/*
 * Shows one still texture for a game object, chosen by name from the Texture: args. Initialize
 * fills the name-to-texture map and must run before Play, Update or Draw. Play only swaps the
 * selected texture. Update copies that texture, the current screen rectangle and the depth into
 * the draw args that Draw hands to the sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Main.RenderComponents
{
	public class SpriteTextureCollection : Component, IRenderComponent, IAnimatedSprite
	{
		private Dictionary<string, Texture2D> _animationFrames = null;
		private SpriteDrawArgs _spriteDrawArgs;
		private Texture2D _curTexture;
		private Rectangle _drawRec;

		public string Animation { get; protected set; }

		/// <summary>
		/// With no frames to step through, an animation counts as finished at once.
		/// </summary>
		public bool IsAnimationFinished { get {
				return true;
			} }

		public string ARG_Texture = "Texture:";

		public SpriteTextureCollection(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject)
		{
			_animationFrames = new Dictionary<string, Texture2D>();
		}

		/// <summary>
		/// The loop argument is ignored, and an unknown name keeps the current texture.
		/// </summary>
		public void Play(string animation, bool? loop = null)
		{
			// Single image collection just sets the given images and ignores the rest
			if (_animationFrames.ContainsKey(animation)) _curTexture = _animationFrames[animation];
		}

		public void Play(string[] animationList, bool? loop = null)
		{
			// Just play the first one that exists
			for (int i = 0; i < animationList.Length; i++)
            {
                if (_animationFrames.ContainsKey(animationList[i]))
                {
                    _curTexture = _animationFrames[animationList[i]];
                    return;
                }
            }
		}

		public override void Initialize(Dictionary<string, object> args)
		{
			foreach (var k in args)
			{
				if (k.Key.StartsWith(ARG_Texture))
				{
					// Only the part between the first and second colon names the texture, and a
					// repeated name makes Add throw.
					var name = k.Key.Split(':')[1];
					if (k.Value is Texture2D) _animationFrames.Add(name, k.Value as Texture2D); else _animationFrames.Add(name, _layer.GetTexture(k.Value as string));
				}
			}

			// Starts on the dictionary's first entry; with no Texture: keys, First throws.
			_curTexture = _animationFrames.First().Value;

			_drawRec = _layer.ConvertNativeToScreen(new Rectangle(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height));

			_spriteDrawArgs = new SpriteDrawArgs
			{
				Texture = _curTexture,
				DestinationRec = _drawRec,
				ZLayer = GameObject.Z
			};
		}

		public override void Update(UpdateArgs updateArgs)
		{
			// Update the draw rectangle for any changes in position
			_layer.UpdateScreenRec(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height, ref _drawRec);

			_spriteDrawArgs.DestinationRec = _drawRec;
			if (_spriteDrawArgs.Texture != _curTexture) _spriteDrawArgs.Texture = _curTexture;
			if (_spriteDrawArgs.ZLayer != GameObject.Z) _spriteDrawArgs.ZLayer = GameObject.Z;
		}

		public void Draw(DrawArgs drawArgs)
		{
			_spriteDrawArgs.Draw(drawArgs.SpriteBatch);
		}
	}
}
