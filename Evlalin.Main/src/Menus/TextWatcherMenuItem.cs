/*
 * Shows a text template whose numbered placeholders {0}, {1}, … are filled from values carried in
 * engine messages. Initialize parses each "Title;Arg[;Value]" watcher string into a WatcherEntry
 * and builds the first text. Message copies an argument's string into every watcher whose title
 * and key match, then rebuilds Text from the unchanged template. Drawing, measuring and aligning
 * work as for a plain text item, except that alignment defaults to Center and the scale is read
 * from the engine on every draw.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.Menus
{
    public class TextWatcherMenuItem : GameObject, IMenuItem
    {
        /// <summary>
        /// Position matters: the entry at index i fills placeholder {i}.
        /// </summary>
        List<WatcherEntry> watchers;

        private const string ARG_SpriteFontName = @"SpriteFontName";
        private const string ARG_Color = @"Color";
        private const string ARG_Text = @"Text";
        private const string ARG_MenuHorAlignment = @"MenuHorAlignment";

        private const string ARG_MsgWatchers = "MsgWatchers";
        

        /// <summary>
        /// Gets or sets the displayed text
        /// </summary>
        public string Text { get; set; }

        SpriteFont _font = null;
        /// <summary>
        /// The unchanged template, so every rebuild starts from the placeholders rather than from
        /// already-replaced text.
        /// </summary>
        string _originalText = null;
        float _fontScale = 1.0f;
        Color _color = Color.Black;
        Vector2 _position = Vector2.Zero;
        MenuHorAlignment _align = MenuHorAlignment.Left;
        

        /// <summary>
        /// Constructs a new TextMenu Item without 
        /// supplying a spritefont or a string
        /// </summary>
        /// <param name="engine">The engine/layer that owns the menu item</param>
        public TextWatcherMenuItem(IEvlalinLayer engine)
            :base(engine)
        {
            Text = "";
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            if (args == null)
                throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");

            _font = Configurable.InitFont(args, ARG_SpriteFontName, _engine);
            _originalText = Configurable.InitString(ARG_Text, args);
            Text = _originalText;

            var watcherStrings = Configurable.InitArray<string>(ARG_MsgWatchers, args);
            watchers = new List<WatcherEntry>();

            // Example: "Score;Points;0" gives Title Score, Arg Points and initial Value "0";
            // "Score;Points" leaves Value null. A string without ';' is skipped, which moves every
            // later entry's placeholder index down by one.
            foreach(var watcher in watcherStrings)
            {
                var values = watcher.Split(';');
                if (values.Length < 2)
                    continue;

                var entry = new WatcherEntry()
                {
                    Title = values[0],
                    Arg = values[1]
                };

                if (values.Length > 2)
                {
                    entry.Value = values[2];
                }

                watchers.Add(entry);
            }

            UpdateText();

            // Unlike TextMenuItem, a missing alignment defaults to Center.
            _align = (MenuHorAlignment)(Configurable.InitEnum<MenuHorAlignment>(args, ARG_MenuHorAlignment)??MenuHorAlignment.Center);

            if (args.ContainsKey(ARG_Color) && args[ARG_Color] is string)
            {
                Configurable.InitColor(args, ARG_Color, ref _color);
            }

            if (Text == null || _font == null)
                throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");

            X = 0;
            Y = 0;
        }

        protected void UpdateText()
        {
            // Example: template "Score: {0}" with Value "42" gives "Score: 42"; a null Value
            // removes the placeholder, giving "Score: ".
            Text = _originalText;
            for (int i = 0; i < watchers.Count; i++)
            {
                var textKey = "{" + i + "}";
                                
                Text = Text.Replace(textKey, watchers[i].Value);
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.DrawString(
                _font, Text, _engine.ConvertNativeToScreen(new Vector2(X, Y)),
                _color, 0, Vector2.Zero, _engine.Scale, SpriteEffects.None, Z);
        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);
            bool changed = false;

            if (msgArgs?.Args != null)
            {
                foreach(var watcher in watchers)
                {
                    // Both the title and the key must match, and every matching watcher takes the
                    // value. The value must be a string, or the cast throws.
                    if (msgArgs?.Title == watcher.Title && (msgArgs?.Args.ContainsKey(watcher.Arg)??false))
                    {
                        watcher.Value = (string)msgArgs.Args[watcher.Arg];
                        changed = true;
                    }
                }
            }
            // Text is rebuilt only when at least one watcher changed.
            if (changed)
                UpdateText();
        }

        public int GetHeight()
        {
            return (int)_font.MeasureString(Text).Y;
        }

        public int GetWidth()
        {
            return (int)_font.MeasureString(Text).X;
        }

        /// <summary>
        /// The same alignment arithmetic as TextMenuItem.SetPosition, using the width of the
        /// current filled-in text.
        /// </summary>
        public virtual void SetPosition(int x, int y, int availableWidth)
        {
            Y = y;

            var textWidth = GetWidth();
            switch (_align)
            {
                case MenuHorAlignment.Center:
                    X = x + (availableWidth - textWidth) / 2;
                    break;
                case MenuHorAlignment.Left:
                    X = x;
                    break;
                case MenuHorAlignment.Right:
                    X = x + (availableWidth - textWidth);
                    break;
            }

            _position = new Vector2(
                _engine.ConvertHorizontalNativePixelToScreen(X),
                _engine.ConvertVerticalNativePixelToScreen(Y));
        }
    }

    /// <summary>
    /// One watcher: the message title to match, the argument key to read, and the last value
    /// received, which fills the placeholder.
    /// </summary>
    public class WatcherEntry
    {
        public string Title { get; set; }
        public string Arg { get; set; }
        public string Value { get; set; }
    }
}
