using System;
using System.Collections.Generic;



namespace Evlalin.Main.GraphicsObjects
{
    /// <summary>
    /// This object will change the image stored if given the correct args (specialized object). 
    /// </summary>
    public class ChangingScaledBackgroundImage : ScaledBackgroundImage
    {
        /// <summary>
        /// This key prefix is different from the base class's "Texture" key, but "Texture:..." also
        /// starts with "Texture". The base lookup is by the exact key, so the two do not overlap
        /// there.
        /// </summary>
        public const string ARG_TextureChange = "Texture:";
        Dictionary<MessageArgs, string> _textureChanges = null;

        public ChangingScaledBackgroundImage(IEvlalinLayer layer) : base(layer)
        {
            _textureChanges = new Dictionary<MessageArgs, string>();
        }

        /// <summary>
        /// Same as ScaledBackgroundImage but with the ability to change the texture if
        /// it gets the correct message.
        /// </summary>
        /// <param name="args"></param>
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            foreach (KeyValuePair<string, object> kvp in args)
            {
                if (kvp.Key.StartsWith(ARG_TextureChange))
                {
                    // For "Texture:Night:1", this yields "Night". The key names the texture, and
                    // the value describes the message that selects it.
                    string textureName = kvp.Key.Replace(ARG_TextureChange, "").Split(':')[0];
                    MessageArgs msgArgs = Configurable.InitObject<MessageArgs>(kvp.Value);
                    if (msgArgs == null)
                        throw new System.ArgumentException($"{nameof(ChangingScaledBackgroundImage)} failed to load MessageValueDescription: {kvp.Key}");
                    // Each distinct MessageArgs key may appear only once, otherwise Add throws.
                    _textureChanges.Add(msgArgs, textureName);
                }
            }
        }

        /// <summary>
        /// Check for the message and if it should change this object
        /// </summary>
        /// <param name="msgArgs"></param>
        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);

            // go through each defined change args and msgArgs supplied (both key/value pairs) and if true
            // change the image background
            foreach (KeyValuePair<MessageArgs, string> kvp in _textureChanges)
            {
                // Every matching entry is applied in turn, so when several match, the last one
                // enumerated wins. The draw rectangle is not recomputed.
                if (kvp.Key.AreEqual(msgArgs))
                {
                    _imageBkg = _engine.GetTexture(kvp.Value);
                }
            }
        }
    }
}
