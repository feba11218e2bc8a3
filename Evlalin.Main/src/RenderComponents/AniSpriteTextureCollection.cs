/*
 * Plays frame-by-frame sprite animations for a game object. Each animation is an ordered list of
 * textures with its own frame rate and loop flag. Initialize builds the animations from Texture:
 * args and selects the first, so it must run before Play, Update or Draw. Play switches animation
 * and restarts the frame timer. Update advances frames against game time and refreshes the draw
 * args that Draw hands to the sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Main.RenderComponents
{
	public class AniSpriteTextureCollection : Component, IRenderComponent, IAnimatedSprite
	{
		/// <summary>
		/// Prefix of the arg keys read by Initialize, in the form Texture:name[:frameRate[:loop]].
		/// </summary>
		public string ARG_Texture = "Texture:";
		public float DEFAULT_FrameRate = 1.0f;
		public bool DEFAULT_Loop = false;

		public string Animation { get; protected set; }

		public bool IsAnimationFinished { get; protected set; }

		public class AnimationDesc
		{
			public string Name { get; set; }
			public List<Texture2D> Frames { get; set; }
			public float FrameRate { get; set; }
			public bool Loop { get; set; }
		}

		private List<AnimationDesc> _animations = null;
		private SpriteDrawArgs _spriteDrawArgs;
		private AnimationDesc _curAnimation;
		private Rectangle _drawRec;

		// Animation state
		private int _curFrame = 0;
		private bool _loop = true;
		/// <summary>
		/// Seconds per frame, the inverse of the frame rate: 4 frames per second gives 0.25.
		/// </summary>
		private float _frameDuration = 1.0f;
		private TimeSpan _lastFrameChange = new TimeSpan(0);
		/// <summary>
		/// Last update's time, kept so Play can stamp the frame timer; before any update Play uses
		/// zero.
		/// </summary>
		private GameTime _gameTime = null;
		private int plays = 0;


		public AniSpriteTextureCollection(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject)
		{
			_animations = new List<AnimationDesc>();
		}

		public void Play(string animation, bool? loop = null)
		{
			// If not not already playing
			if (_curAnimation.Name == animation) return;

			var newAni = (from x in _animations
						 where x.Name == animation
						 select x).FirstOrDefault();

			// An unknown name keeps the current animation, yet the lines below still restart it
			// from frame 0 at the default frame rate.
			_curAnimation = newAni ?? _curAnimation; // Else carry on with what we got

			_curFrame = 0;
			_frameDuration = 1 / (newAni?.FrameRate ?? DEFAULT_FrameRate);
			_lastFrameChange = _gameTime?.TotalGameTime ?? new TimeSpan(0);
			// A loop value from the caller overrides the animation's own flag for this play only.
			_loop = loop ?? _curAnimation.Loop;
			IsAnimationFinished = false;
			plays ++;
		}

		/// <summary>
		/// Starts the first listed animation that exists. If the first name is already playing
		/// nothing restarts, and if no name exists nothing changes.
		/// </summary>
		public void Play(string[] animationList, bool? loop = null)
		{
			if (_curAnimation.Name == animationList.FirstOrDefault()) return;

			for(int i = 0;i < animationList.Length;i++)
			{
				var newAni = (from x in _animations
							  where x.Name == animationList[i]
							  select x).FirstOrDefault();
				if (newAni != null)
				{
					_curAnimation = newAni;
					_curFrame = 0;
					_frameDuration = 1 / newAni.FrameRate;
					_lastFrameChange = _gameTime?.TotalGameTime ?? new TimeSpan(0);
					_loop = loop ?? newAni.Loop;
					IsAnimationFinished = false;
					return;
				}
			}
		}

		public override void Initialize(Dictionary<string, object> args)
		{
			foreach (var k in args)
			{
				if(k.Key.StartsWith(ARG_Texture))
				{
					// A key Texture:walk:8:true gives name walk, 8 frames per second and looping;
					// missing or unparsable parts keep the defaults.
					var split = k.Key.Split(':');
					if(split.Length > 1)
					{
						var name = split[1];
						var frameRate = DEFAULT_FrameRate;
						float frv;
						if(split.Length > 2) if (float.TryParse(split[2], out frv)) frameRate = frv;
						var loop = DEFAULT_Loop;
						bool lov;
						if (split.Length > 3) if (bool.TryParse(split[3], out lov)) loop = lov;
						var texture = k.Value as Texture2D ?? _layer.GetTexture(k.Value as string);
						if (texture == null) throw new Exception(string.Format("Could not find Texture {0}", k.Value));
						

						// Make sure to apply to same animation frames if existing
						var animation = (from x in _animations
										 where x.Name == name
										 select x).FirstOrDefault();
						if (animation == null)
						{
							var newAni = new AnimationDesc
							{
								Name = name,
								FrameRate = frameRate,
								Loop = loop,
								Frames = new List<Texture2D> { texture }
							};

							_animations.Add(newAni);
						}
						else
						{
							// Repeated keys for one name append frames in the order the args are
							// enumerated.
							animation.Frames.Add(texture);
							// A later key changes rate or loop only when it gives a non-default
							// value, so one key per animation is enough to set them.
							if (frameRate != DEFAULT_FrameRate && frameRate != animation.FrameRate) animation.FrameRate = frameRate;
							if (loop != DEFAULT_Loop && loop != animation.Loop) animation.Loop = loop;
						}

					}
				}
			}

			// Start first frame
			_curFrame = 0;
			// At least one Texture: key is required, as First throws on an empty list.
			_curAnimation = _animations.First();
			_frameDuration = 1 / _curAnimation.FrameRate;
			_loop = _curAnimation.Loop;
			_drawRec = _layer.ConvertNativeToScreen(new Rectangle(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height));
			_spriteDrawArgs = new SpriteDrawArgs
			{
				Texture = _curAnimation.Frames[_curFrame],
				DestinationRec = _drawRec,
				ZLayer = GameObject.Z
			};
		}

		public override void Update(UpdateArgs updateArgs)
		{
			base.Update(updateArgs);
			_gameTime = updateArgs.GameTime;
			// Update the frames if required
			if ((updateArgs.GameTime.TotalGameTime - _lastFrameChange).TotalSeconds > _frameDuration)
			{
				// At most one frame advances per update, and the timer restarts from this update's
				// time, not from when the frame was due.
				_curFrame++;
				_lastFrameChange = updateArgs.GameTime.TotalGameTime;

				// With 3 frames, stepping past frame 2 gives 3, which is out of range: looping
				// goes back to 0, otherwise it stays on 2. The finished flag stays set until the
				// next Play, even when looping.
				if (_curFrame >= _curAnimation.Frames.Count)
				{
					IsAnimationFinished = true;
					if (_loop)
					{ // Loop back to start
						_curFrame = 0;
					}
					else
					{ // Don't loop, stay at end
						_curFrame--;
					}
				}
			}

			// Position and size are re-read every update, so moving the game object moves the
			// sprite.
			_layer.UpdateScreenRec(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height, ref _drawRec);

			_spriteDrawArgs.DestinationRec = _drawRec;
			if (_spriteDrawArgs.Texture != _curAnimation.Frames[_curFrame]) _spriteDrawArgs.Texture = _curAnimation.Frames[_curFrame];
			if (_spriteDrawArgs.ZLayer != GameObject.Z) _spriteDrawArgs.ZLayer = GameObject.Z;
		}

		public void Draw(DrawArgs drawArgs)
		{
			_spriteDrawArgs.Draw(drawArgs.SpriteBatch);
		}
	}
}
