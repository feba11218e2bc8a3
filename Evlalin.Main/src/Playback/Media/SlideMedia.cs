/*
 * A timed slide for playback, built from an argument dictionary: it holds a required texture,
 * optional centred text, a duration stored in milliseconds, and schedules of sound effects and
 * messages, each with a start time. Draw both renders the slide and advances these schedules. Its
 * first call fixes the start time, and each later call fires every sound or message whose time in
 * milliseconds has been reached, each one only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.Playback.Media
{
    public class SlideMedia : IMedia
    {
        public const bool DEFAULT_Skippable = false;
        public const double DEFAULT_Duration = 5;

        public const string ARG_TextureName = "TextureName";
        public const string ARG_Skippable = "Skippable";
        public const string ARG_Duration = "Duration";
        public const string ARG_DurationMs = "DurationMs";
        public const string ARG_Order = "Order";
        /// <summary>
        /// Prefixes of argument keys: "SFX:name" takes a start time as its value, and "MSG:time"
        /// takes a message as its value.
        /// </summary>
        public const string ARG_SFX = "SFX:";
        public const string ARG_MSG = "MSG:";
        public const string ARG_Text = "Text";
        public const string ARG_Font = "Font";
        public const string ARG_FontColor = "FontColor";
        
        public bool Skippable { get { return _Skippable; }
            set { _Skippable = value; }
        }
        public double Duration { get { return _Duration; }
            set { _Duration = value; }
        }

        public int Order { get { return _Order; }
            set { _Order = value; }
        }

        public List<IDataObject> Children { get; protected set; }

        private Texture2D _slideTexture = null;
        private TimeSpan? _playStart = null;
        /// <summary>
        /// Each key pairs a sound name or a message with its start time in milliseconds; the bool
        /// records whether it has already fired.
        /// </summary>
        private Dictionary<KeyValuePair<string, double>, bool> _sfx;
        private Dictionary<KeyValuePair<MessageArgs, double>, bool> _msgs;
        private IEvlalinLayer _evlalin;
        private bool _Skippable = DEFAULT_Skippable;
        private double _Duration = DEFAULT_Duration;
        private int _Order = 0;
        private string _slideText = null;
        private SpriteFont _font = null;
        private Color _fontColor = Color.White;

        public SlideMedia(Dictionary<string, object> args, IEvlalinLayer layer)
        {
            _evlalin = layer;

            if (args.ContainsKey(ARG_TextureName) && args[ARG_TextureName] is string)
                _slideTexture = layer.GetTexture(args[ARG_TextureName] as string);

            // "Duration" is in seconds and is stored as milliseconds; for example, 3 becomes 3000.
            // Without it the slide lasts DEFAULT_Duration seconds. "DurationMs" is read
            // afterwards, so it wins when both are given.
            double tmp = DEFAULT_Duration;
            Configurable.InitDouble(args, ARG_Duration, ref tmp);
            _Duration = tmp * 1000; 
            Configurable.InitDouble(args, ARG_DurationMs, ref _Duration);
            
            Configurable.InitBool(args, ARG_Skippable, ref _Skippable);
            Configurable.InitInt(args, ARG_Order, ref _Order);

            _slideText = Configurable.InitString(ARG_Text, args);
            _font = Configurable.InitFont(args, ARG_Font, layer);
            Configurable.InitColor(args, ARG_FontColor, ref _fontColor);
            _sfx = new Dictionary<KeyValuePair<string, double>, bool>();
            _msgs = new Dictionary<KeyValuePair<MessageArgs, double>, bool>();
            foreach (var kvp in args)
            {
                if (kvp.Key.StartsWith(ARG_SFX))
                {
                    // The text after the first colon is the sound name, so "SFX:Boom" gives
                    // "Boom"; only that second segment is kept, so "SFX:a:b" gives "a".
                    var sfx_name = kvp.Key.Split(new char[] { ':' })[1];
                    double start = 0;
                    // The start time may be a double or a numeric string; any other value type
                    // leaves it at 0, and a non-numeric string makes double.Parse throw.
                    if (kvp.Value is double)
                    {
                        start = (double)kvp.Value;
                    }
                    else if(kvp.Value is string)
                    {
                        start = double.Parse(kvp.Value as string);
                    }
                    // Add throws if the same sound name and start time are added twice.
                    _sfx.Add(new KeyValuePair<string, double>(sfx_name, start), false);
                }
                else if (kvp.Key.StartsWith(ARG_MSG))
                {
                    var mil = kvp.Key.Split(new char[] { ':' })[1];
                    double time = 0;
                    // A time that does not parse becomes 0, so that message fires on the first
                    // Draw.
                    double.TryParse(mil, out time);
                    var msg = Configurable.InitObject<MessageArgs>(kvp.Value);
                    // A null result from InitObject stops construction with an ArgumentException.
                    if(msg == null)
                        throw new ArgumentException("Failed to parse msg");
                    _msgs.Add(new KeyValuePair<MessageArgs, double>(msg, time), false);
                }
            }
            if (_slideTexture == null)
                throw new ArgumentException("A SlideMedia must be passed a 'TextureName'");
        }

        public void Draw(DrawArgs drawArgs,int width, int height)
        {
            // The clock starts at the first Draw rather than at construction, so all timings count
            // from when the slide is first shown.
            if(!_playStart.HasValue)
                _playStart = drawArgs.GameTime.TotalGameTime;

            double timePlayed = (drawArgs.GameTime.TotalGameTime - _playStart).Value.TotalMilliseconds;

            // The keys are copied to an array so the loop can write the fired flags back into the
            // dictionary.
            var arr = _sfx.Keys.ToArray();
            for (int i = 0; i < arr.Length; i++)
            {
                if (!_sfx[arr[i]])
                {
                    // Example: a sound set at 1500 ms plays on the first Draw at which at least
                    // 1.5 s have passed; its flag then keeps it from playing again.
                    if (timePlayed >= arr[i].Value)
                    {
                        _evlalin.SoundBank.PlaySound(arr[i].Key, 1f, 0, 0);
                        _sfx[arr[i]] = true;
                    }
                }
            }

            var msgArr = _msgs.Keys.ToArray();
            for (int i = 0; i < msgArr.Length; i++)
            {
                if (!_msgs[msgArr[i]])
                {
                    if (timePlayed >= msgArr[i].Value)
                    {
                        _evlalin.Disbatch(msgArr[i].Key);
                        _msgs[msgArr[i]] = true;
                    }
                }
            }

            // The texture fills width by height at the camera offset, at a layer depth just under
            // the text's depth of 1.
            drawArgs.SpriteBatch.Draw(_slideTexture,
                new Rectangle(_evlalin.CameraXOffset, _evlalin.CameraYOffset, width, height), 
                null, 
                Color.White, 0, 
                Vector2.Zero, 
                SpriteEffects.None, .9999999f);

            if (!string.IsNullOrWhiteSpace(_slideText) && _font != null)
            {

                Vector2 stringL = _font.MeasureString(_slideText);
                Vector2 vec = new Vector2();

                // The text is centred on the native size and then converted to screen: a native
                // width of 800 and text 200 wide give X = 300 + CameraXOffset.
                var width_diff = _evlalin.NativeWidth - stringL.X;
                vec.X = (((width_diff) / 2) + _evlalin.CameraXOffset);

                var height_diff = _evlalin.NativeHeight - stringL.Y;
                vec.Y = (((height_diff) / 2) + _evlalin.CameraYOffset);
                
                drawArgs.SpriteBatch.DrawString(
                    _font, 
                    _slideText, 
                    _evlalin.ConvertNativeToScreen(vec), 
                    _fontColor, 0,
                    Vector2.Zero, 
                    _evlalin.Scale, 
                    SpriteEffects.None, 
                    1f);
            }          
        }
    }
}
