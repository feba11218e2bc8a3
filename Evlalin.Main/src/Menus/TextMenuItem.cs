/*
 * Draws one string with a sprite font at a native position converted to screen space, scaled by
 * the engine's scale factor. Initialize accepts the font either as a SpriteFont object or as a
 * name the engine resolves, plus text, alignment and color. SetPosition places the text within a
 * span using its measured width, and GetWidth and GetHeight measure it with the font at unit
 * scale.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.Menus
{
    public class TextMenuItem : GameObject, IMenuItem
    {
        /// <summary>
        /// Keys read in Initialize; the font key accepts either a SpriteFont or a font name.
        /// </summary>
        private const string ARG_SpriteFontName = @"SpriteFontName";
        private const string ARG_Color = @"Color";
        private const string ARG_Text = @"Text";
        private const string ARG_MenuHorAlignment = @"MenuHorAlignment";
        private const string ARG_FontScale = @"FontScale";

        /// <summary>
        /// Gets or sets the displayed text
        /// </summary>
        public string Text { get; set; }

        SpriteFont _font = null;
        float _fontScale = 1.0f;
        /// <summary>
        /// Black, left-aligned text unless args override these defaults.
        /// </summary>
        Color _color = Color.Black;
        Vector2 _position = Vector2.Zero;
        MenuHorAlignment _align = MenuHorAlignment.Left;
        

        /// <summary>
        /// Constructs a new TextMenu Item without 
        /// supplying a spritefont or a string
        /// </summary>
        /// <param name="engine">The engine/layer that owns the menu item</param>
        public TextMenuItem(IEvlalinLayer engine)
            :base(engine)
        {
            Text = "";
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            if (args == null)
                throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");

            // A SpriteFont object, as MessageDisplayBox supplies, is used directly; a string is
            // resolved through the engine.
            if (args.ContainsKey(ARG_SpriteFontName) && args[ARG_SpriteFontName] is SpriteFont)
                _font = args[ARG_SpriteFontName] as SpriteFont;
            else if (args.ContainsKey(ARG_SpriteFontName) && args[ARG_SpriteFontName] is string)
                _font = _engine.GetFont(args[ARG_SpriteFontName] as string);

            if (args.ContainsKey(ARG_Text) && args[ARG_Text] is string)
                Text = args[ARG_Text] as string;

            // A null result keeps the current _align, which is Left by default.
            _align = (MenuHorAlignment)(Configurable.InitEnum<MenuHorAlignment>(args, ARG_MenuHorAlignment) ?? _align);

            // Color is read only when it is given as a string.
            if (args.ContainsKey(ARG_Color) && args[ARG_Color] is string)
            {
                Configurable.InitColor(args, ARG_Color, ref _color);
            }

            if (Text == null || _font == null)
                throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");

            // The scale is captured once here; later changes to the engine's scale are picked up
            // only when Initialize runs again.
            _fontScale = _engine.Scale;

            // Placement is reset; the real position comes from SetPosition.
            X = 0;
            Y = 0;
        }

        public override void Draw(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.DrawString(
                _font, Text, _engine.ConvertNativeToScreen(new Vector2(X, Y)),
                _color, 0, Vector2.Zero, _fontScale, SpriteEffects.None, Z);
        }

        public int GetHeight()
        {
            // Empty or whitespace text is measured as "!", so a blank line still reports one line
            // of height.
            return (int)_font.MeasureString(string.IsNullOrWhiteSpace(Text)?"!":Text).Y;
        }

        public int GetWidth()
        {
            return (int)_font.MeasureString(Text).X;
        }

        public virtual void SetPosition(int x, int y, int availableWidth)
        {
            Y = y;

            var textWidth = GetWidth();
            // Example: x 10, availableWidth 200 and text 60 wide give X 80 for Center, 150 for
            // Right and 10 for Left. Integer division truncates odd gaps, and text wider than the
            // span puts Center and Right left of x.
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
}
