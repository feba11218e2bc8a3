/*
 * Draws a fixed string with a sprite font at the item's native position, converted to screen space
 * and scaled by the engine scale. Initialize resolves the font, text, alignment and color from the
 * args and resets X and Y to zero, so SetPosition must run afterwards to place the text, aligning
 * it within the width the caller offers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;

namespace Evlalin.Menus
{
    /// <summary>
    /// A menu item that renders text.
    /// 
    /// Not that since we're drawing currently static text here, we'll calculate size and position statically as well.
    /// </summary>
    public class TextMenuItem : GameObject, IMenuItem
    {
        private const string ARG_SpriteFontName = "SpriteFontName";
        private const string ARG_Color = "Color";
        private const string ARG_Text = "Text";
        private const string ARG_MenuHorAlignment = "MenuHorAlignment";

        public string Text { get; set; }

        private SpriteFont _font = null;
        private float _fontScale = 1.0f;
        private Color _color = Color.Black;

        private Vector2 _position = Vector2.Zero;

        private MenuHorAlignment _align = MenuHorAlignment.Left;


        public TextMenuItem(IEvlalinLayer engine)
            : base(engine)
        {
            Text = "";
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            if (args == null) throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");
            // The font may be given either as a loaded SpriteFont or as a name the engine looks
            // up.
            if (args.ContainsKey(ARG_SpriteFontName) && args[ARG_SpriteFontName] is SpriteFont) _font = args[ARG_SpriteFontName] as SpriteFont;
            else if (args.ContainsKey(ARG_SpriteFontName) && args[ARG_SpriteFontName] is string) _font = _engine.GetFont(args[ARG_SpriteFontName] as string);

            if (args.ContainsKey(ARG_Text) && args[ARG_Text] is string) Text = args[ARG_Text] as string;
            if (args.ContainsKey(ARG_MenuHorAlignment) && args[ARG_MenuHorAlignment] is MenuHorAlignment) 
                _align = args[ARG_MenuHorAlignment] as MenuHorAlignment? ?? MenuHorAlignment.Left;

            // Color is read only when given as a string.
            if (args.ContainsKey(ARG_Color) && args[ARG_Color] is string)
            {
                args.InitColor(ARG_Color, ref _color);
            }

            // Text starts as an empty string from the constructor, so a missing Text arg still
            // passes this check, while a font that was not resolved throws.
            if (Text == null || _font == null) throw new ArgumentNullException("A spritefont and string must be passed to a text menu item");
            // The scale is captured once here, so later changes to the engine scale do not affect
            // this item.
            _fontScale = (float)_engine.Scale;

            X = Y = 0;
        }


        public override void Draw(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.DrawString(_font, Text, _engine.ConvertNativeToScreen(new Vector2(X, Y)), _color, 0, Vector2.Zero, _fontScale, SpriteEffects.None, Z);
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
            // Width is measured from the current Text in unscaled font units. Example: x 100,
            // availableWidth 300 and width 120 give X 190 when centered (integer division), 100
            // when left aligned and 280 when right aligned.
            switch (_align)
            {
                case MenuHorAlignment.Center:
                    X = x + (availableWidth - width) / 2; 
                    break;
                case MenuHorAlignment.Left:
                    X = x; break;
                case MenuHorAlignment.Right:
                    X = x+(availableWidth-width); break;
            }
            _position = new Vector2(_engine.ConvertHorizontalNativePixelToScreen(X), _engine.ConvertVerticalNativePixelToScreen(Y));
        }
    }
}
