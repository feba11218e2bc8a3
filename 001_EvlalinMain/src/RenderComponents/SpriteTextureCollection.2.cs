using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Evlalin.Main.RenderComponents
{
    /// <summary>
    /// A simple component that will handle a sprite, which is just a collection of textures..
    /// 
    /// Takes in a set of args as:
    /// Texture:textureName
    /// 
    /// No special modifications for this object.
    /// </summary>
    public class SpriteTextureCollection : Component, IRenderComponent, IAnimatedSprite
    {
        /// <summary>
        /// The argument strings used on startup to initialize this object
        /// </summary>
        public string ARG_Texture = "Texture:";

        /// <summary>
        /// Each name maps to exactly one texture. Switching between names is the only form of
        /// animation here.
        /// </summary>
        private Dictionary<string, Texture2D> _animationFrames = null;
        private Texture2D _curTexture = null;
        private SpriteDrawArgs _spriteDrawArgs;
        private Rectangle _drawRec;

        /// <summary>
        /// This object does not support an animation, so this is
        /// never set.
        /// </summary>
        public string Animation { get; protected set; }

        /// <summary>
        /// This object does not support an animation, since there is no loop, so this
        /// always returns true, so the calling object thinks that it is finished.
        /// </summary>
        public bool IsAnimationFinished
        {
            get { return true;}
        }

        /// <summary>
        /// Instantiate an object of type SpriteTextureCollection
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="gameObject"></param>
        public SpriteTextureCollection(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject)
        {
            _animationFrames = new Dictionary<string, Texture2D>();
        }

        /// <summary>
        /// Switches to the texture with the given name, if it exists. The loop flag is ignored.
        /// </summary>
        /// <param name="animation"></param>
        /// <param name="loop"></param>
        public void Play(string animation, bool? loop = null)
        {
            if (_animationFrames.ContainsKey(animation))
                _curTexture = _animationFrames[animation];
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
                if (_animationFrames.ContainsKey(animationList[i]))
                {
                    _curTexture = _animationFrames[animationList[i]];
                    return;
                }
            }
        }

        /// <summary>
        /// Parses the arguments.. gets a collection of args that have the following syntax:
        /// 
        /// Texture:textureName
        /// </summary>
        /// <param name="args"></param>
        public override void Initialize(Dictionary<string, object> args)
        {
            foreach (KeyValuePair<string,object> kvp in args)
            {
                if(kvp.Key.StartsWith(ARG_Texture))
                {
                    // Only the text between the first and second colon is used as the name. A
                    // duplicate name makes Dictionary.Add throw.
                    string name = kvp.Key.Split(':')[1];
                    // A Texture2D value is used directly. Anything else is looked up by name.
                    if (kvp.Value is Texture2D)
                        _animationFrames.Add(name, kvp.Value as Texture2D);
                    else
                        _animationFrames.Add(name, _layer.GetTexture(kvp.Value as string));
                }
            }

            // this should be the first and only texture..but if something changes then..
            _curTexture = _animationFrames.First().Value;
            _drawRec = _layer.ConvertNativeToScreen(new Rectangle(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height));
            _spriteDrawArgs = new SpriteDrawArgs { Texture = _curTexture, DestinationRec = _drawRec, ZLayer = GameObject.Z };
        }

        /// <summary>
        /// Unlike the animated collection, this does not call base.Update.
        /// </summary>
        public override void Update(UpdateArgs updateArgs)
        {
            _layer.UpdateScreenRec(GameObject.X, GameObject.Y, GameObject.Width, GameObject.Height, ref _drawRec);

            // SpriteDrawArgs holds reference to _drawRec, so we can reuse the _spriteDrawArgs that already exist
            _spriteDrawArgs.DestinationRec = _drawRec;
            if (_spriteDrawArgs.Texture != _curTexture)
                _spriteDrawArgs.Texture = _curTexture;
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
