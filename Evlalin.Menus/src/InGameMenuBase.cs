/*
 * Lays out and draws a bordered, padded box for in-game menus, placed in native pixels by column
 * span, alignment and camera offset. Initialize reads uniform margin, border and padding sizes
 * plus optional per-side overrides, and every formula uses the side value when it is non-null,
 * otherwise the uniform one. CalculatePositions works out the inner origin and size.
 * CalculateBoarder turns those into eight border rectangles, and SetMenuPositions uses them to
 * stack IMenuItem children from top to bottom. Adding or removing a child, or moving the camera,
 * reruns CalculatePositions and then SetMenuPositions in that order, because child placement reads
 * the freshly computed _x and _y.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Evlalin.Main;

namespace Evlalin.Menus
{
    /// <summary>
    /// Picks how CalculatePositions places the box across the native width: Left hugs the left
    /// edge, Right ends the column span at the native right edge, and Center splits the unused
    /// columns evenly.
    /// </summary>
    public enum MenuHorAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Picks how CalculatePositions places the box vertically: Top starts at the native top, Bottom
    /// subtracts the full outer height from the native height, and Center halves the space left by
    /// the content height alone.
    /// </summary>
    public enum MenuVertAlignment
    {
        Top,
        Center,
        Bottom
    }

    public class InGameMenuBase : GameObject
    {
        protected int _drawX;
        protected int _drawY;
        protected int _drawHeight;
        protected int _drawWidth;
        protected Rectangle _drawRec;

        /// <summary>
        /// Native-pixel origin of the area inside the border, which is padding plus content, with
        /// the camera offset included; CalculateBoarder places every border piece around this point
        /// and Draw fills the area with the background.
        /// </summary>
        protected int _x;
        protected int _y;
        /// <summary>
        /// _width is the column span less both margins and both borders, so it still includes
        /// padding; _height is the content height plus top and bottom padding.
        /// </summary>
        protected int _width;
        protected int _height;
        /// <summary>
        /// Width left for items once padding is removed, refreshed by SetMenuPositions;
        /// MessageDisplayBox wraps its text to this width.
        /// </summary>
        protected int _availableWidth;


        /// <summary>
        /// Copied once from the engine at construction; only _screenCols feeds the layout, and only
        /// for centred horizontal placement.
        /// </summary>
        protected int _screenCols;
        private int _screenRows;

        /// <summary>
        /// Number of menu columns the box spans; with the default 0, the computed widths come out
        /// zero or negative.
        /// </summary>
        protected int _colWidthCount = 0;
        /// <summary>
        /// When set, fixes the content height to this many menu rows instead of summing child
        /// heights; nothing in this class assigns it.
        /// </summary>
        protected int? _rowHeightCount = null;
        /// <summary>
        /// Uniform sizes applied to every side; the nullable per-side fields that follow replace
        /// them side by side whenever they are non-null.
        /// </summary>
        protected int _pixelMargin = 0;
        protected int? _pixelMarginTop = null;
        protected int? _pixelMarginRight = null;
        protected int? _pixelMarginBottom = null;
        protected int? _pixelMarginLeft = null;
        protected int _pixelPadding = 5;
        protected int? _pixelPaddingTop = null;
        protected int? _pixelPaddingRight = null;
        protected int? _pixelPaddingBottom = null;
        protected int? _pixelPaddingLeft = null;
        protected int _boarderWidth = 0;
        protected int? _boarderWidthTop = null;
        protected int? _boarderWidthRight = null;
        protected int? _boarderWidthBottom = null;
        protected int? _boarderWidthLeft = null;
        /// <summary>
        /// Vertical gap between consecutive menu items; GetContentHeight counts it only between
        /// items, never before the first or after the last.
        /// </summary>
        protected int _itemSpacing = 5;

        /// <summary>
        /// Configuration keys for the per-side overrides read in Initialize; a null result leaves
        /// the uniform value in effect for that side.
        /// </summary>
        public const string ARG_MarginBottom = "MarginBottom";
        public const string ARG_MarginTop = "MarginTop";
        public const string ARG_MarginRight = "MarginRight";
        public const string ARG_MarginLeft = "MarginLeft";
        public const string ARG_BoarderBottom = "BoarderBottom";
        public const string ARG_BoarderTop = "BoarderTop";
        public const string ARG_BoarderRight = "BoarderRight";
        public const string ARG_BoarderLeft = "BoarderLeft";
        public const string ARG_PaddingBottom = "PaddingBottom";
        public const string ARG_PaddingTop = "PaddingTop";
        public const string ARG_PaddingRight = "PaddingRight";
        public const string ARG_PaddingLeft = "PaddingLeft";

        /// <summary>
        /// Optional background, stretched over the padded content area.
        /// </summary>
        private Texture2D _backgroundText = null;

        /// <summary>
        /// Generic border texture; any side or corner without its own texture falls back to this
        /// one when drawing.
        /// </summary>
        private Texture2D _boarderTexture = null;
        private MenuHorAlignment _horizontalAlign = MenuHorAlignment.Center;
        private MenuVertAlignment _verticalAlign = MenuVertAlignment.Center;

        private Texture2D _boarderTopTexture = null;
        private Texture2D _boarderRightTexture = null;
        private Texture2D _boarderBottomTexture = null;
        private Texture2D _boarderLeftTexture = null;
        private Texture2D _boarderTRTexture = null;
        private Texture2D _boarderBRTexture = null;
        private Texture2D _boarderTLTexture = null;
        private Texture2D _boarderBLTexture = null;

        /// <summary>
        /// Border rectangles held in screen coordinates, rebuilt by CalculateBoarder on every
        /// layout pass.
        /// </summary>
        private Rectangle _boarderTopDrawRec = new Rectangle();
        private Rectangle _boarderRightDrawRec = new Rectangle();
        private Rectangle _boarderBottomDrawRec = new Rectangle();
        private Rectangle _boarderLeftDrawRec = new Rectangle();
        private Rectangle _boarderTRDrawRec = new Rectangle();
        private Rectangle _boarderBRDrawRec = new Rectangle();
        private Rectangle _boarderTLDrawRec = new Rectangle();
        private Rectangle _boarderBLDrawRec = new Rectangle();

        public InGameMenuBase(IEvlalinLayer layer) : base(layer)
        {
            _screenCols = _engine.MenuCols;
            _screenRows = _engine.MenuRows;
        }

        /// <summary>
        /// Changing the child count changes the content height, which moves Center and Bottom
        /// boxes, so both layout passes rerun. Positions are computed first because item placement
        /// reads _x and _y.
        /// </summary>
        public override void AddChild(IGameObject child)
        {
            base.AddChild(child);
            CalculatePositions();
            SetMenuPositions();
        }

        /// <summary>
        /// Same relayout as AddChild, so the remaining items close up the gap.
        /// </summary>
        public override void RemoveChild(IGameObject child)
        {
            base.RemoveChild(child);
            CalculatePositions();
            SetMenuPositions();
        }

        /// <summary>
        /// Uniform sizes are read first, then textures, alignment and the per-side overrides.
        /// Alignment falls back to Top and Left when its key is absent, replacing the Center
        /// defaults on the fields. No layout happens here; it waits for the next AddChild,
        /// RemoveChild or camera move.
        /// </summary>
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            Configurable.InitInt(args, "Margin", ref _pixelMargin);
            Configurable.InitInt(args, "BoarderWidth", ref _boarderWidth);
            Configurable.InitInt(args, "Padding", ref _pixelPadding);

            _backgroundText = Configurable.InitTexture(args, "BackgroundTexture", _engine);

            _boarderTexture = Configurable.InitTexture(args, "BoarderTexture", _engine);
            _boarderTopTexture = Configurable.InitTexture(args, "BoarderTopTexture", _engine);
            _boarderLeftTexture = Configurable.InitTexture(args, "BoarderLeftTexture", _engine);
            _boarderBottomTexture = Configurable.InitTexture(args, "BoarderBottomTexture", _engine);
            _boarderRightTexture = Configurable.InitTexture(args, "BoarderRightTexture", _engine);
            _boarderTRTexture = Configurable.InitTexture(args, "BoarderTRTexture", _engine);
            _boarderTLTexture = Configurable.InitTexture(args, "BoarderTLTexture", _engine);
            _boarderBLTexture = Configurable.InitTexture(args, "BoarderBLTexture", _engine);
            _boarderBRTexture = Configurable.InitTexture(args, "BoarderBRTexture", _engine);

            Configurable.InitInt(args, "ColWidthCount", ref _colWidthCount);
            _verticalAlign = Configurable.InitEnum<MenuVertAlignment>(args, "VerticalAlign") ?? MenuVertAlignment.Top;
            _horizontalAlign = Configurable.InitEnum<MenuHorAlignment>(args, "HorizontalAlign") ?? MenuHorAlignment.Left;

            _pixelMarginBottom = Configurable.InitInt(args, ARG_MarginBottom);
            _pixelMarginTop = Configurable.InitInt(args, ARG_MarginTop);
            _pixelMarginRight = Configurable.InitInt(args, ARG_MarginRight);
            _pixelMarginLeft = Configurable.InitInt(args, ARG_MarginLeft);

            _pixelPaddingBottom = Configurable.InitInt(args, ARG_PaddingBottom);
            _pixelPaddingTop = Configurable.InitInt(args, ARG_PaddingTop);
            _pixelPaddingRight = Configurable.InitInt(args, ARG_PaddingRight);
            _pixelPaddingLeft = Configurable.InitInt(args, ARG_PaddingLeft);

            _boarderWidthBottom = Configurable.InitInt(args, ARG_BoarderBottom);
            _boarderWidthTop = Configurable.InitInt(args, ARG_BoarderTop);
            _boarderWidthRight = Configurable.InitInt(args, ARG_BoarderRight);
            _boarderWidthLeft = Configurable.InitInt(args, ARG_BoarderLeft);
        }

        /// <summary>
        /// Converts alignment, column span, margins and borders into the inner origin and size.
        /// Centre example: MenuColWidth 40, 16 screen columns, ColWidthCount 8, margin 10 and
        /// border 4 give an offset of 40*8/2 = 160, so _x = 174 plus camera X and _width = 320 - 20
        /// - 8 = 292.
        /// </summary>
        protected void CalculatePositions()
        {
            switch (_horizontalAlign)
            {
                case MenuHorAlignment.Center:
                    // The multiplication happens before the halving, so an odd column difference
                    // keeps its half column of pixels: 40*(17-8)/2 = 180.
                    int colPixOffset = (_engine.MenuColWidth * (_screenCols - _colWidthCount) / 2);
                    // Adding the camera position keeps the box fixed on screen while the view
                    // scrolls; with no camera the offset is zero.
                    _x = colPixOffset + (_pixelMarginLeft ?? _pixelMargin) + (_boarderWidthLeft ?? _boarderWidth) +
                        (int)(_engine.Camera?.Position.X ?? 0.0f);

                    break;
                case MenuHorAlignment.Left:
                    _x = (_pixelMarginLeft ?? _pixelMargin) + (_boarderWidthLeft ?? _boarderWidth) +
                        (int)(_engine.Camera?.Position.X ?? 0.0f);
                    break;
                case MenuHorAlignment.Right:
                    // Starts the column span flush with the native right edge, then steps inward
                    // past the left margin and border.
                    _x = _engine.NativeWidth - (_engine.MenuColWidth * _colWidthCount) +
                        (_pixelMarginLeft ?? _pixelMargin) + (_boarderWidthLeft ?? _boarderWidth) +
                        (int)(_engine.Camera?.Position.X ?? 0.0f);
                    break;
            }

            _width =
                (_engine.MenuColWidth * _colWidthCount) -
                (_pixelMarginLeft ?? _pixelMargin) - (_pixelMarginRight ?? _pixelMargin) -
                (_boarderWidthLeft ?? _boarderWidth) - (_boarderWidthRight ?? _boarderWidth);


            switch (_verticalAlign)
            {
                case MenuVertAlignment.Bottom:
                    // Bottom alignment uses the full outer height, including margins, borders and
                    // padding, then steps down by the top margin and border to reach the inner
                    // origin.
                    _y = _engine.NativeHeight - GetTotalHeight() + (_pixelMarginTop ?? _pixelMargin) + (_boarderWidthTop ?? _boarderWidth) +
                        (int)(_engine.Camera?.Position.Y ?? 0.0f);
                    break;
                case MenuVertAlignment.Center:
                    // Centre alignment uses the content height only, so margins, borders and
                    // padding are left out of the space being halved.
                    int rowPixOffset = (_engine.NativeHeight - GetContentHeight()) / 2;
                    _y = rowPixOffset + (_pixelMarginTop ?? _pixelMargin) + (_boarderWidthTop ?? _boarderWidth) +
                        (int)(_engine.Camera?.Position.Y ?? 0.0f);
                    break;
                case MenuVertAlignment.Top:
                    _y = (_pixelMarginTop ?? _pixelMargin) + (_boarderWidthTop ?? _boarderWidth) +
                        (int)(_engine.Camera?.Position.Y ?? 0.0f);
                    break;
            }

            // Padding is counted inside _height but margins and borders are not, which matches the
            // area the background covers.
            _height = GetContentHeight() +
                (_pixelPaddingTop ?? _pixelPadding) +
                (_pixelPaddingBottom ?? _pixelPadding);


            _drawRec = new Rectangle(_drawX, _drawY, _drawWidth, _drawHeight);

            // The border rectangles depend on the values computed just above, so they must be
            // rebuilt last.
            CalculateBoarder();
        }

        /// <summary>
        /// Places the eight border pieces in native pixels around the inner area and converts each
        /// one to screen space. With _x 100, _y 50, _width 200, _height 80 and a border of 4, the
        /// top strip is (100, 46, 200, 4), the right strip (300, 50, 4, 80) and the top-left corner
        /// (96, 46, 4, 4).
        /// </summary>
        protected void CalculateBoarder()
        {
            int x = _x;
            int y = _y - (_boarderWidthTop ?? _boarderWidth);
            int width = _width;
            int height = _boarderWidthTop ?? _boarderWidth;
            _boarderTopDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));

            x = _x + _width;
            y = _y;
            width = _boarderWidthRight ?? _boarderWidth;
            height = _height;
            _boarderRightDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));

            x = _x;
            y = _y + _height;
            width = _width;
            height = _boarderWidthBottom ?? _boarderWidth;
            _boarderBottomDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));

            x = _x - (_boarderWidthLeft ?? _boarderWidth);
            y = _y;
            width = _boarderWidthLeft ?? _boarderWidth;
            height = _height;
            _boarderLeftDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));

            x = _x + _width;
            y = _y - (_boarderWidthTop ?? _boarderWidth);
            width = _boarderWidthRight ?? _boarderWidth;
            height = _boarderWidthTop ?? _boarderWidth;
            _boarderTRDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));

            // Bottom-right reuses the x and width left by the top-right block, so these two blocks
            // must stay in this order.
            y = _y + _height;
            height = _boarderWidthBottom ?? _boarderWidth;
            _boarderBRDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));

            x = _x - (_boarderWidthLeft ?? _boarderWidth);
            y = _y - (_boarderWidthTop ?? _boarderWidth);
            width = _boarderWidthLeft ?? _boarderWidth;
            height = _boarderWidthTop ?? _boarderWidth;
            _boarderTLDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));

            // Bottom-left likewise reuses x and width from the top-left block.
            y = _y + _height;
            height = _boarderWidthBottom ?? _boarderWidth;
            _boarderBLDrawRec = _engine.ConvertNativeToScreen(new Rectangle(x, y, width, height));
        }

        /// <summary>
        /// Stacks every IMenuItem child downward from the top padding, giving each the full inner
        /// width; children that are not items are skipped. With the column example from
        /// CalculatePositions and padding 5, w = 292 - 10 = 282.
        /// </summary>
        public void SetMenuPositions()
        {
            int startY = _y + (_pixelPaddingTop ?? _pixelPadding);
            int x = _x + (_pixelPaddingLeft ?? _pixelPadding);
            int w =
                (_engine.MenuColWidth * _colWidthCount) -
                (_pixelMarginLeft ?? _pixelMargin) - (_pixelMarginRight ?? _pixelMargin) -
                (_boarderWidthLeft ?? _boarderWidth) - (_boarderWidthRight ?? _boarderWidth) -
                (_pixelPaddingLeft ?? _pixelPadding) - (_pixelPaddingRight ?? _pixelPadding);
            _availableWidth = w;

            IMenuItem[] items = _children.Where(c => c is IMenuItem).Select(c => c as IMenuItem).ToArray();
            foreach (IMenuItem item in items)
            {
                item.SetPosition(x, startY, w);
                // Spacing is added after every item, but only the next item's start uses it, so
                // the stack's extent matches GetContentHeight.
                startY += item.GetHeight() + _itemSpacing;
            }
        }

        /// <summary>
        /// Without a fixed row count, returns the item heights plus one spacing between each pair.
        /// Three 20-pixel items with spacing 5 give 70; no items give 0.
        /// </summary>
        protected int GetContentHeight()
        {
            if (_rowHeightCount != null)
            {
                // Inside this branch the product is non-null, so the product is what gets
                // returned.
                return _engine.MenuRowHeight * _rowHeightCount ?? 1;
            }
            else
            {
                int size = 0;

                bool first = true;
                IMenuItem[] items = _children.Where(x => x is IMenuItem).Select(x => x as IMenuItem).ToArray();
                foreach (IMenuItem item in items)
                {
                    if (first) first = false;
                    else size += _itemSpacing;
                    size += item.GetHeight();
                }

                return size;
            }
        }


        /// <summary>
        /// Full outer height, including both margins, both borders and both paddings; only bottom
        /// alignment uses it.
        /// </summary>
        protected int GetTotalHeight()
        {
            int height = GetContentHeight() +
                (_pixelMarginTop ?? _pixelMargin) + (_pixelMarginBottom ?? _pixelMargin) +
                (_boarderWidthTop ?? _boarderWidth) + (_boarderWidthBottom ?? _boarderWidth) +
                (_pixelPaddingTop ?? _pixelPadding) + (_pixelPaddingBottom ?? _pixelPadding);
            return height;
        }


        /// <summary>
        /// We just adjust our absolute positions if we have to.  We shouldn't ever have to adjust our child items because
        /// we are absolutely positioned relative to the parent MenuBox.
        /// </summary>
        /// <param name="updateArgs"></param>
        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            // The camera position is built into _x and _y, so a camera move needs a full relayout.
            // With no camera, nothing is recomputed.
            if (_engine.Camera?.HasMoved ?? false)
            {
                CalculatePositions();
                SetMenuPositions();
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // The background rectangle is the inner area, converted from native to screen pixels
            // on every frame.
            Rectangle dRec = new Rectangle();
            Tuple<int, int> scrPos = _engine.ConvertNativeToScreen(_x, _y);
            dRec.X = scrPos.Item1;
            dRec.Y = scrPos.Item2;
            dRec.Width = _engine.ConvertHorizontalNativePixelToScreen(_width);
            dRec.Height = _engine.ConvertVerticalNativePixelToScreen(_height);

            // Background
            if (_backgroundText != null)
                drawArgs.SpriteBatch.Draw(_backgroundText, dRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);

            // Boarder
            if (HasBoarderTexture())
                DrawBoarderTexture(drawArgs);
        }

        /// <summary>
        /// True when the generic texture exists or all eight specific ones do. A partial set
        /// without the generic texture draws no border at all.
        /// </summary>
        protected bool HasBoarderTexture()
        {
            if (_boarderTexture != null)
                return true;
            else if (_boarderTopTexture != null && _boarderBottomTexture != null && _boarderRightTexture != null &&
                _boarderLeftTexture != null && _boarderTRTexture != null && _boarderBRTexture != null &&
                _boarderTLTexture != null && _boarderBLTexture != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Runs only after HasBoarderTexture, which ensures each ?? below yields a texture, either
        /// the specific one or the generic fallback. Every piece is drawn at the box's Z.
        /// </summary>
        protected void DrawBoarderTexture(DrawArgs drawArgs)
        {
            drawArgs.SpriteBatch.Draw(_boarderTopTexture ?? _boarderTexture, _boarderTopDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderRightTexture ?? _boarderTexture, _boarderRightDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderBottomTexture ?? _boarderTexture, _boarderBottomDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderLeftTexture ?? _boarderTexture, _boarderLeftDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderTRTexture ?? _boarderTexture, _boarderTRDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderBRTexture ?? _boarderTexture, _boarderBRDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderTLTexture ?? _boarderTexture, _boarderTLDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderBLTexture ?? _boarderTexture, _boarderBLDrawRec, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, Z);
        }
    }
}
