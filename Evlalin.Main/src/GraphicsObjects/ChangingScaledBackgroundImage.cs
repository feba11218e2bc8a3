/*
 * Background image that swaps its texture when it receives a configured message. Initialize
 * collects every arg whose key starts with "Texture:", mapping the message read from its value to
 * a texture name taken from the key. Message then replaces the base class's drawn texture on a
 * match.
 */
using System;
using System.Collections.Generic;

namespace Evlalin.Main.GraphicsObjects
{
    public class ChangingScaledBackgroundImage : ScaledBackgroundImage
    {
        public const string ARG_TextureChange = "Texture:";
        private Dictionary<MessageArgs, string> _textureChanges;

        public ChangingScaledBackgroundImage(IEvlalinLayer layer)
            : base(layer)
        {
            _textureChanges = new Dictionary<MessageArgs, string>();
        }

        #region GameObject Overrides

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            foreach (var arg in args)
            {
                if (arg.Key.StartsWith(ARG_TextureChange))
                {
                    // For a key "Texture:night:2" this strips the prefix and keeps the text before
                    // the next colon, "night".
                    var change = arg.Key.Replace(ARG_TextureChange, "").Split(':')[0];
                    var msg = Configurable.InitObject<MessageArgs>(arg.Value);
                    if (msg == null)
                        throw new ArgumentException(string.Format("ChangingScaledBackgroundImage failed to load MessageValueDescription: {0}", arg.Key));
                    _textureChanges.Add(msg, change);
                }
            }
        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);
            // Each matching entry assigns in turn, so the last match visited is the texture kept.
            foreach (var change in _textureChanges)
            {
                if (change.Key.AreEqual(msgArgs))
                {
                    _imageBkg = _engine.GetTexture(change.Value);
                }
            }
        }
        #endregion
    }
}
