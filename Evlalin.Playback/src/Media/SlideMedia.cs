/*
 * Builds one slide from a configuration dictionary: a required texture loaded through the layer, a
 * duration, a skip flag, optional text with font and colour, and sound effects timed from keys
 * prefixed "SFX:". Draw takes the game time of its first call as the slide's start. On every call
 * it plays each sound effect whose offset in milliseconds has been reached, once only. It then
 * stretches the texture over the given size at the camera offset and centres any text over the
 * layer's native area. The start time and the played flags last for the life of the instance, and
 * nothing in this class clears them.
 */
using Evlalin.Main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Playback.Media
{
    public class SlideMedia : IMedia
    {
        #region Constants

        //args for processing SlideMedia creation.
        #region Defaults
        public const bool DEFAULT_Skippable = false;
        /// <summary>
        /// In seconds; the constructor multiplies it by 1000 before storing it.
        /// </summary>
        public const double DEFAULT_Duration = 5;
        #endregion

        public const string ARG_TextureName = "TextureName";
        public const string ARG_Skippable = "Skippable";
        public const string ARG_Duration = "Duration";
        /// <summary>
        /// Read after Duration, so when present it replaces the converted value; Duration 2 with
        /// DurationMs 750 gives 750.
        /// </summary>
        public const string ARG_DurationMs = "DurationMs";
        public const string ARG_Order = "Order";
        /// <summary>
        /// A key such as "SFX:door" with value 1500 plays the sound "door" 1.5 seconds after the
        /// first Draw.
        /// </summary>
        public const string ARG_SFX = "SFX:";
        public const string ARG_Text = "Text";
        public const string ARG_Font = "Font";
        public const string ARG_FontColor = "FontColor";
        #endregion

        #region Fields
        Texture2D _slideTexture = null;
        /// <summary>
        /// Each key pairs a sound name with its offset in milliseconds, and the bool records
        /// whether that sound has already played.
        /// </summary>
        Dictionary<KeyValuePair<string, double>, bool> _sfx = null;
        /// <summary>
        /// Stays null until the first Draw.
        /// </summary>
        TimeSpan? _playStart = null;
        IEvlalinLayer _evlalin;
        #endregion

        #region Properties
        private bool _Skippable = DEFAULT_Skippable;
        public bool Skippable
        {
            get { return _Skippable; }
            set { _Skippable = value; }
        }

        /// <summary>
        /// Holds milliseconds once the constructor has run.
        /// </summary>
        private double _Duration = DEFAULT_Duration;
        public double Duration
        {
            get { return _Duration; }
            set { _Duration = value;}
        }

        private int _Order = 0;
        public int Order
        {
            get { return _Order; }
            set { _Order = value; }
        }

        private string _slideText = null;
        SpriteFont _font = null;
        Color _fontColor = Color.White;

        public List<IDataObject> Children
        {
            get; protected set;
        }
        #endregion

        #region Constructor
        public SlideMedia(Dictionary<string, object> args, IEvlalinLayer layer)
        {
            _evlalin = layer;
            //A slide media will always have an image
            if (args.ContainsKey(ARG_TextureName) && args[ARG_TextureName] is string) _slideTexture = layer.GetTexture(args[ARG_TextureName] as string);

            //Duration in milliseconds
            double durationInSeconds = DEFAULT_Duration;
            // Duration arrives in seconds and is stored in milliseconds; a Duration of 2.5 becomes
            // 2500. If the key is absent, the slide lasts DEFAULT_Duration seconds.
            Configurable.InitDouble(args, ARG_Duration, ref durationInSeconds);
            _Duration = durationInSeconds * 1000.0;//convert to milliseconds

            Configurable.InitDouble(args, ARG_DurationMs, ref _Duration);
            Configurable.InitBool(args, ARG_Skippable, ref _Skippable);
            _slideText = Configurable.InitString(ARG_Text, args);

            _font = Configurable.InitFont(args, ARG_Font, layer);
            // Falls back to white when InitEnum gives no value.
            _fontColor = Configurable.InitEnum<Color>(args, ARG_FontColor) ?? Color.White;
            //Load any potential sfx
            _sfx = new Dictionary<KeyValuePair<string, double>, bool>();
            foreach (KeyValuePair<string,object> k in args)
            {
                if (k.Key.StartsWith(ARG_SFX))
                {
                    // Only the text between the first and second colon becomes the name, so
                    // "SFX:door:a" and "SFX:door:b" both name "door".
                    string name = k.Key.Split(':')[1];
                    double time = 0;
                    // A double or a string is taken as the offset, and any other value type leaves
                    // it at 0; a string that doesn't parse makes Double.Parse throw.
                    if (k.Value is double)
                    {
                        time = (double)k.Value;
                    }
                    else if (k.Value is string)
                    {
                        time = Double.Parse(k.Value as string);
                    }
                    // Two keys that produce the same name and the same offset make Add throw an
                    // ArgumentException.
                    _sfx.Add(new KeyValuePair<string, double>(name, time), false);
                }
            }
            // This check runs only after every other argument has been read, so a bad SFX entry
            // throws before a missing texture is reported.
            if (_slideTexture == null) throw new ArgumentException("A SlideMedia must be passed a 'TextureName'");
        }
        #endregion

        public void Draw(DrawArgs drawArgs, int width, int height)
        {
            if (!_playStart.HasValue) _playStart = drawArgs.GameTime.TotalGameTime;
            // Milliseconds since the first Draw, so it is 0 on that first call.
            double timePlayed = (drawArgs.GameTime.TotalGameTime - _playStart)?.TotalMilliseconds ?? 0;
            //check and play any sfx
            KeyValuePair<string, double>[] sfxKeys = _sfx.Keys.ToArray();
            for (int i = 0; i < sfxKeys.Length; i++)
            {
                if (!_sfx[sfxKeys[i]])
                {
                    // The test uses >=, so a sound with offset 0 plays on the first Draw.
                    if (timePlayed >= sfxKeys[i].Value)
                    {
                        _evlalin.SoundBank.PlaySound(sfxKeys[i].Key);
                        _sfx[sfxKeys[i]] = true;
                    }
                }
            }

            // The texture is stretched to width by height at the camera offset and drawn untinted.
            drawArgs.SpriteBatch.Draw(_slideTexture,
                            new Rectangle(_evlalin.CameraXOffset, _evlalin.CameraYOffset, width, height),
                            null,
                            Color.White,
                            0,
                            Vector2.Zero,
                            SpriteEffects.None,
                            0.9999999f);

            if (!String.IsNullOrWhiteSpace(_slideText) && _font != null)
            {
                Vector2 textMeasure = _font.MeasureString(_slideText);
                Vector2 drawLoc = Vector2.Zero;
                // This centres the text in native units; with NativeWidth 1920 and text 400 wide,
                // X becomes 760 plus CameraXOffset. The point is then converted to screen space
                // and drawn at the layer's Scale.
                float nativeWidth = _evlalin.NativeWidth - textMeasure.X;
                drawLoc.X = (nativeWidth / 2) + _evlalin.CameraXOffset;
                float nativeHeight = _evlalin.NativeHeight - textMeasure.Y;
                drawLoc.Y = (nativeHeight / 2) + _evlalin.CameraYOffset;
                drawArgs.SpriteBatch.DrawString(_font, _slideText, _evlalin.ConvertNativeToScreen(drawLoc), _fontColor, 0, Vector2.Zero, _evlalin.Scale, SpriteEffects.None, 1);
            }
        }
    }
}
