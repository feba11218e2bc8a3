using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.RenderComponents
{
    /// <summary>
    /// A Render component that handles an animated sprite..
    /// 
    /// Takes in a set of args in the form of:
    /// 
    /// Texture:texturename:FrameRate:false (LoopState)
    /// 
    /// </summary>
    public class AniSpriteTextureCollection : Component, IRenderComponent, IAnimatedSprite
    {
        /// <summary>
        /// The argument strings used on startup to initialize this object
        /// </summary>
        public string ARG_Texture = "Texture:";
        /// <summary>
        /// DEFAULT_FrameRate and DEFAULT_Loop also serve as "not given" markers when a later frame
        /// merges into an existing animation.
        /// </summary>
        public float DEFAULT_FrameRate = 1f;
        public bool DEFAULT_Loop = false;

        /// <summary>
        /// Handles the needed information about an animation
        /// </summary>
        public class AnimationDesc
        {
            public string Name { get; set; }
            public List<Texture2D> Frames { get; set; }
            public float FrameRate { get; set; }
            public bool Loop { get; set; }
        }

        private List<AnimationDesc> _animations = null;
        private SpriteDrawArgs _spriteDrawArgs;
        /// <summary>
        /// Always an index into _curAnimation.Frames. Update keeps it inside the range when an
        /// animation ends.
        /// </summary>
        private int _curFrame = 0; // The current array index in the texture frames
        private AnimationDesc _curAnimation = null;
        private bool _loop = true; // do we repeat this animation?
        private float _frameDuration = 1f; // how long to show the curFrame in seconds
        /// <summary>
        /// Frame timing is measured against total game time, not elapsed time per update.
        /// </summary>
        private TimeSpan _lastFrameChange = new TimeSpan(0); // the time of the last frame rate draw call
        private GameTime _gameTime = null;
        private int plays = 0; // how many times has this animation been played?
        private Rectangle _drawRec;

        /// <summary>
        /// Gets the current animation
        /// </summary>
        public string Animation
        {
            get; protected set;
        }
        
        /// <summary>
        /// Determines if the current animation has finished
        /// </summary>
        public bool IsAnimationFinished { get; protected set; }

        /// <summary>
        /// Instantiate a new instance of this object
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="gameObject"></param>
        public AniSpriteTextureCollection(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject)
        {
            _animations = new List<AnimationDesc>();
        }

        /// <summary>
        /// Play a specific animation
        /// </summary>
        /// <param name="animation"></param>
        /// <param name="loop"></param>
        public void Play(string animation, bool? loop = null)
        {
            // An unknown name keeps the previous animation but still restarts it from frame 0,
            // using the default frame duration.
            AnimationDesc anDesc = _animations.Where(x => x.Name == animation).FirstOrDefault();

            // if the anDesc is null, we keep going.. maybe we should throw an exception?
            _curAnimation = anDesc ?? _curAnimation;
            _curFrame = 0;
            // FrameRate is in frames per second, so 4 gives a duration of 0.25 s. A rate of 0
            // gives an infinite duration, and the frame never advances.
            _frameDuration = 1f / (anDesc?.FrameRate ?? DEFAULT_FrameRate);
            // protect against a timing error the first time, so we don't say the time difference is 20+ seconds
            _lastFrameChange = _gameTime?.TotalGameTime ?? new TimeSpan(0);
            // Precedence is the explicit argument, then the animation's own setting, then the
            // current value.
            _loop = loop ?? anDesc?.Loop ?? _loop;
            IsAnimationFinished = false;
            // plays is only counted here, not in the list overload.
            plays++;
        }
        /// <summary>
        /// Play a specific animation
        /// </summary>
        /// <param name="animationList">list of animations to search, uses first found</param>
        /// <param name="loop"></param>
        public void Play(string[] animationList, bool? loop = null)
        {
            for (int i = 0; i < animationList.Length; i++)
            {
                AnimationDesc anDesc = _animations.Where(x => x.Name == animationList[i]).FirstOrDefault();
                if (anDesc != null)
                {
                    _curAnimation = anDesc; // should not be null since we found the anDesc above
                    _curFrame = 0;
                    _frameDuration = 1f / anDesc.FrameRate;
                    _lastFrameChange = _gameTime?.TotalGameTime ?? new TimeSpan(0);
                    _loop = loop ?? anDesc.Loop;
                    IsAnimationFinished = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Parses the arguments. Handles multiple incoming texture Params
        /// 
        /// Gets a collection of args that have the following syntax:
        /// 
        /// Texture:textureName:FrameRate:Loop
        /// 
        /// FrameRate and Loop are optional but will use them if they are found, either one first will work.
        /// It uses try parse for both so its possible numbers aren't created properly and Boolean values can be interchanged without errors
        /// </summary>
        /// <param name="args"></param>
        public override void Initialize(Dictionary<string, object> args)
        {
            foreach (var kvp in args)
            {
                // The key carries the whole description and the value carries the texture or its
                // name. Keys sharing a name add frames to one animation in dictionary enumeration
                // order.
                if (kvp.Key.StartsWith(ARG_Texture))
                {
                    string[] paramParts = kvp.Key.Split(':');
                    if (paramParts.Length > 1)
                    {
                        string name = paramParts[1];
                        float frameRate = DEFAULT_FrameRate;
                        if (paramParts.Length > 2)
                        {
                            float fr;
                            if (float.TryParse(paramParts[2], out fr))
                                frameRate = fr;
                        }
                        bool loopState = DEFAULT_Loop;
                        if (paramParts.Length > 3)
                        {
                            bool ls;
                            if (bool.TryParse(paramParts[3], out ls))
                                loopState = ls;
                        }
                        // A string value is looked up by name through the layer. Any other value
                        // type becomes a null name.
                        Texture2D texture = kvp.Value as Texture2D ?? _layer.GetTexture(kvp.Value as string);
                        if (texture == null)
                            throw new Exception(string.Format("Could not find Texture {0}",kvp.Value));

                        AnimationDesc anDesc = _animations.Where(x => x.Name == name).FirstOrDefault();
                        if (anDesc == null)
                        {
                            anDesc = new AnimationDesc { Name = name, FrameRate = frameRate, Loop = loopState, Frames = new List<Texture2D>() { texture } };
                            _animations.Add(anDesc);
                        }
                        else
                        {
                            anDesc.Frames.Add(texture);
                            // On a merge, a value equal to the default cannot override an earlier
                            // non-default setting.
                            if (frameRate != DEFAULT_FrameRate && frameRate != anDesc.FrameRate)
                                anDesc.FrameRate = frameRate;
                            if (loopState != DEFAULT_Loop && loopState != anDesc.Loop)
                                anDesc.Loop = loopState;
                        }
                    }
                }
            }

            _curFrame = 0;
            // First throws if no "Texture:" key was given, so at least one texture is required.
            _curAnimation = _animations.First();
            _drawRec = _layer.ConvertNativeToScreen(new Rectangle(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height));
            _spriteDrawArgs = new SpriteDrawArgs { Texture = _curAnimation.Frames[_curFrame], DestinationRec = _drawRec, ZLayer = GameObject.Z };
        }

        /// <summary>
        /// Logic: update the animation frame, determinte if the frame changes or not, if a frame changes, check to see if we are done with the animation
        /// If loop = true, start at 0, otherwise set the frame back by 1 (lowest is 0), and the flag the animation as finished.
        /// </summary>
        /// <param name="updateArgs"></param>
        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            // update animation frame, and game object rectangle
            _gameTime = updateArgs.GameTime;
            
            // Determine if the animation needs to change frames, based on seconds and frame duration
            if ((_gameTime.TotalGameTime - _lastFrameChange).TotalSeconds > _frameDuration)
            {
                _curFrame++;
                _lastFrameChange = _gameTime.TotalGameTime;
                if (_curFrame >= _curAnimation.Frames.Count)
                {
                    // Set on the update that passes the last frame, both for looping and for
                    // non-looping animations.
                    IsAnimationFinished = true;
                    if (_loop)
                    {
                        _curFrame = 0;
                    }
                    else
                    {
                        // A non-looping animation stays on its last frame.
                        _curFrame--;
                    }
                }
            }

            // Recomputes the screen rectangle every update so object movement and camera changes
            // are followed.
            _layer.UpdateScreenRec(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height, ref _drawRec);

            // SpriteDrawArgs holds reference to _drawRec, so we can reuse the _spriteDrawArgs that already exist
            _spriteDrawArgs.DestinationRec = _drawRec;
            if (_spriteDrawArgs.Texture != _curAnimation.Frames[_curFrame])
                _spriteDrawArgs.Texture = _curAnimation.Frames[_curFrame];
            if (_spriteDrawArgs.ZLayer != GameObject.Z)
                _spriteDrawArgs.ZLayer = GameObject.Z;

        }

        /// <summary>
        /// Draw the texture stored
        /// </summary>
        /// <param name="drawArgs"></param>
        public void Draw(DrawArgs drawArgs)
        {
            _spriteDrawArgs.Draw(drawArgs.SpriteBatch);
        }
    }
}
