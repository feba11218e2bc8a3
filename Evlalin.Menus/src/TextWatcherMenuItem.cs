/*
 * Shows a text template whose numbered placeholders are filled from values carried by engine
 * messages. Initialize parses the watcher lines into WatcherEntry records, each naming a message
 * title, an argument key and an optional starting value, then builds the displayed text. Message
 * copies matching argument values into the entries and rebuilds the text from the original
 * template. Drawing, measuring and alignment work as in a plain text item, but alignment defaults
 * to centered.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;

namespace Evlalin.Menus
{
    //Unfortunately no dictionary serializer exists in Monogame
    public class WatcherEntry
    {
        /// <summary>
        /// Message title that must match for this entry to update.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Key looked up in the message's Args dictionary.
        /// </summary>
        public string Arg { get; set; }
        /// <summary>
        /// Text substituted for this entry's placeholder; while null, the placeholder is removed
        /// from the displayed text.
        /// </summary>
        public string Value { get; set; }
    }

    public class TextWatcherMenuItem : GameObject, IMenuItem
    {
        /// <summary>
        /// Placeholder {i} in the template refers to the entry at index i of this list.
        /// </summary>
        private List<WatcherEntry> watchers;

        private const string ARG_SpriteFontName = "SpriteFontName";
        private const string ARG_Color = "Color";
        private const string ARG_Text = "Text";
        private const string ARG_MenuHorAlignment = "MenuHorAlignment";
        private const string ARG_MsgWatchers = "MsgWatchers";

        public string Text { get; set; }

        private SpriteFont _font = null;
        private string _originalText = null;
        private float _fontScale = 1.0f;
        private Color _color = Color.Black;

        private Vector2 _position = Vector2.Zero;

        private MenuHorAlignment _align = MenuHorAlignment.Left;


        public TextWatcherMenuItem(IEvlalinLayer engine)
            : base(engine)
        {
            Text = "";
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            if (args == null) throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");

            _font = args.InitFont(ARG_SpriteFontName, _engine);
            _originalText = Configurable.InitString(ARG_Text, args);
            Text = _originalText;

            string[] lines = Configurable.InitArray<string>(ARG_MsgWatchers, args);
            watchers = new List<WatcherEntry>();
            foreach (string line in lines)
            {
                // Lines are split on semicolons as Title;Arg;Value; lines with fewer than two
                // parts are skipped and shift the index of every later entry, and parts past the
                // third are ignored.
                string[] vals = line.Split(new char[] { ';' });
                if (vals.Length >= 2)
                {
                    WatcherEntry entry = new WatcherEntry { Title = vals[0], Arg = vals[1] };
                    if (vals.Length > 2)
                    {
                        entry.Value = vals[2];
                    }
                    watchers.Add(entry);
                }
            }

            UpdateText();

            // Unlike TextMenuItem, a missing alignment arg means centered.
            _align = (MenuHorAlignment)(args.InitEnum<MenuHorAlignment>(ARG_MenuHorAlignment) ?? MenuHorAlignment.Center);

            if (args.ContainsKey(ARG_Color) && args[ARG_Color] is string)
            {
                args.InitColor(ARG_Color, ref _color);
            }

            if (Text == null || _font == null) throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");

            X = Y = 0;
        }

        protected void UpdateText()
        {
            // Starting from the template each time keeps the placeholders available for later
            // updates.
            Text = _originalText;

            for (int i = 0; i < watchers.Count; i++)
            {
                // Example: template "HP {0}/{1}" with entries Player;Hp;10 and Player;MaxHp gives
                // "HP 10/"; after a Player message with Hp "7" and MaxHp "20" it becomes "HP
                // 7/20".
                string code = "{" + i + "}";
                Text = Text.Replace(code, watchers[i].Value);
            }
        }


        public override void Draw(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.DrawString(_font, Text, _engine.ConvertNativeToScreen(new Vector2(X, Y)), _color, 0, Vector2.Zero, (float)_engine.Scale, SpriteEffects.None, Z);
        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);
            bool updated = false;
            if (msgArgs?.Args != null)
            {
                foreach (WatcherEntry entry in watchers)
                {
                    // Every entry with a matching title and key is updated, so one message can
                    // fill several placeholders.
                    if (msgArgs?.Title == entry.Title && (msgArgs?.Args.ContainsKey(entry.Arg) ?? false))
                    {
                        // The argument value is cast to string, so it must be a string or null.
                        entry.Value = (string)msgArgs.Args[entry.Arg];
                        updated = true;
                    }
                }
            }

            // X is not recomputed here, so after a text change, centered or right-aligned text
            // keeps the X from the last SetPosition call.
            if (updated) UpdateText();
        }

        public int GetHeight()
        {
            return (int)_font.MeasureString(Text).Y;
        }

        public int GetWidth()
        {
            return (int)_font.MeasureString(Text).X;
        }

        public virtual void SetPosition(int x, int y, int availableWidth)
        {
            Y = y;
            int width = GetWidth();
            switch (_align)
            {
                case MenuHorAlignment.Center:
                    X = x + (availableWidth - width) / 2;
                    break;
                case MenuHorAlignment.Left:
                    X = x; break;
                case MenuHorAlignment.Right:
                    X = x + (availableWidth - width); break;
            }
            _position = new Vector2(_engine.ConvertHorizontalNativePixelToScreen(X), _engine.ConvertVerticalNativePixelToScreen(Y));
        }
    }
}
