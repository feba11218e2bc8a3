using Evlalin;

using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main.Menus;

namespace Evlalin.Main.Menus
{
    /// <summary>
    /// A 'menu' is just a game engine layer that represents the menus base. The menu decides 
    /// where to position itself and each of its items based on the margins specified,
    /// padding specified and how it determines how to space itself and its items
    /// carefully such that no collisions occur.
    /// 
    /// This layer can also have a background imposed onto it but this is very rare, although not
    /// unheard of for a designer to want.
    /// 
    /// A 'menu' layer only allows for the following as children
    /// 
    ///     IMenuItem  -- see class/interface specification and sample code for implementation examples 
    ///     including Hor/Vert Stacked boxes, Images, Buttons etc.
    /// </summary>
    public class InGameMenuBase : GameObject
    {
        protected int _drawX;
        protected int _drawY;
        protected int _drawHeight;
        protected int _drawWidth;
        protected Rectangle _drawRec; //_drawX, _drawY, _drawHeight, _drawHeight

        /// <summary>
        /// Top-left and size of the area inside margin and border, in native pixels. Padding and
        /// items lie inside it, and CalculateBoarder places the border bands just outside it.
        /// </summary>
        protected int _x;
        protected int _y;
        protected int _width;
        protected int _height;

        protected int _availableWidth;

        /// <summary>
        /// Snapshot of the engine's menu grid, taken once when the menu is constructed.
        /// </summary>
        protected int _screenCols;
        private int _screenRows;


        #region NamedArgs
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
        #endregion

        #region MenuPositioning
        //The # of columns that this menu base will take up on the screen
        protected int _colWidthCount = 0;
        //The # of rows that this menu base will take up on the screen
        //For menus we need to default this to null - because the default engine
        //precesion is row height for the game is 25px per row which
        //is actually far too small for a menu, especially today - we need
        //at least 200 - 400px per menu and of course that is only for 
        //HD devices let alone a Xbox1 or so.
        protected int? _rowHeightCount = null;
        //The margin between the x & y coordinate and the menu, items, boarders
        //this allows a little brething room for the border.
        protected int _pixelMargin = 0;
        /// <summary>
        /// Per-side overrides. A null value means the uniform value above is used, and every
        /// calculation reads them as side ?? uniform.
        /// </summary>
        protected int? _pixelMarginTop = null;
        protected int? _pixelMarginRight = null;
        protected int? _pixelMarginBottom = null;
        protected int? _pixelMarginLeft = null;

        //The Padding represents the space between the inside of the border
        //and the start of menu items, text or visa versa.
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

        //Spacing between each of the mneu items default to 5 pixels vertical.
        protected int _itemSpacing = 5; 
        #endregion

        #region Textures
        private Texture2D _backgroundText = null;

        private Texture2D _boarderTexture = null;

        //--------------
        //These properties allow for a larger amount of control over how exactly 
        //the boarder texture is applied.  The rules are:
        //
        //1) Texture is distorted to fit the size of the Boarder line
        //2) If _boarderTexture is null, the other correctly named textures are used for each corresponding line
        //3) All textures must be set for this to work otherwise _boarderTexture is used for all.
        //--------------
        private Texture2D _boarderTopTexture = null;

        private Texture2D _boarderRightTexture = null;

        private Texture2D _boarderBottomTexture = null;

        private Texture2D _boarderLeftTexture = null;

        private Texture2D _boarderTRTexture = null;

        private Texture2D _boarderBRTexture = null;

        private Texture2D _boarderTLTexture = null;

        private Texture2D _boarderBLTexture = null;
        #endregion


        #region DrawingPositions

        //Pre-Cache the drawing boarders to avoid unncessary work throughout the run of 
        //the game.
        private Rectangle _boarderTopDrawRec = new Rectangle();

        private Rectangle _boarderRightDrawRec = new Rectangle();

        private Rectangle _boarderBottomDrawRec = new Rectangle();

        private Rectangle _boarderLeftDrawRec = new Rectangle();

        private Rectangle _boarderTRDrawRec = new Rectangle();

        private Rectangle _boarderBRDrawRec = new Rectangle();

        private Rectangle _boarderTLDrawRec = new Rectangle();

        private Rectangle _boarderBLDrawRec = new Rectangle();
        #endregion



        #region VisualPositioning

        private MenuHorAlignment _horizontalAlign = MenuHorAlignment.Center;

        private MenuVertAlignment _verticalAlign = MenuVertAlignment.Center;
        #endregion


        public InGameMenuBase(IEvlalinLayer layer) : base(layer)
        {
            //Calculate menu positioning in initialize for _engine.Screen values to be valid.
            _screenCols = _engine.MenuCols;
            _screenRows = _engine.MenuRows;
        }

        /// <summary>
        /// Layout runs in a fixed order: alignment first, because SetMenuPositions places the items
        /// from the _x and _y that CalculatePositions produces.
        /// </summary>
        public override void AddChild(IGameObject child)
        {
            base.AddChild(child);
            CalculatePositions();
            SetMenuPositions();
        }

        /// <summary>
        /// Removing a child re-runs the full layout in the same order as AddChild.
        /// </summary>
        public override void RemoveChild(IGameObject child)
        {
            base.RemoveChild(child);
            CalculatePositions();
            SetMenuPositions();
        }

        /// <summary>
        /// The content of a menu is defined as the sum of all is child menu non imates
        /// IE Menu items NOT backgrounds and NOT boarders.
        /// </summary>
        /// <returns></returns>
        protected int GetContentHeight()
        {
            //If no of default rows specified by user return that
            if (_rowHeightCount != null)
            {
                // A fixed row count overrides the children. With MenuRowHeight 25 and 10 rows the
                // result is 250, whatever the items need.
                return _engine.MenuRowHeight * (int)_rowHeightCount;
            }

            //calculate the min necessary height; the paddings are added by the callers
            var menuHeight = 0;
            bool isFirst = true;
            //Defered Execution --> Effectively cached as long as we don't modify the list
            //NOTE: if we SetMenuPositions() we MUST re-cache the array, since it calls Y+=h
            //loop body every time it is EXECUTED.
            var children = _children.Where(c => c is IMenuItem).Select(c => c as IMenuItem).ToArray();
            foreach (var c in children)
            {
                if (isFirst) isFirst = false;
                else menuHeight += _itemSpacing;
                menuHeight += c.GetHeight();
            }
            return menuHeight;
        }

        protected int GetTotalHeight()
        {
            // Adds both margins, both borders and both paddings to the content height. Content 65,
            // margin 0, border 2 and padding 5 give 65+0+0+2+2+5+5 = 79.
            return GetContentHeight() +
                (_pixelMarginTop != null ? (int)_pixelMarginTop : _pixelMargin) +
                (_pixelMarginBottom != null ? (int)_pixelMarginBottom : _pixelMargin) +
                (_boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth) +
                (_boarderWidthBottom != null ? (int)_boarderWidthBottom : _boarderWidth) +
                (_pixelPaddingTop != null ? (int)_pixelPaddingTop : _pixelPadding) +
                (_pixelPaddingBottom != null ? (int)_pixelPaddingBottom : _pixelPadding);
        }

        /// <summary>
        /// Positions the menu and it's 'children' menu items within the menu's
        /// X & Y coordinates.
        /// </summary>
        public void SetMenuPositions()
        {
            //XY coordinates of first item
            var y = _y + (_pixelPaddingTop != null ? (int)_pixelPaddingTop : _pixelPadding);
            var x = _x + (_pixelPaddingLeft != null ? (int)_pixelPaddingLeft : _pixelPadding);

            //Allow the items enough width to display, padding left & right, 
            //boarders and margins
            var availWidth = (_engine.MenuColWidth * _colWidthCount) -
                (_pixelMarginLeft != null ? (int)_pixelMarginLeft : _pixelMargin) -
                (_pixelMarginRight != null ? (int)_pixelMarginRight : _pixelMargin) -
                (_boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth) -
                (_boarderWidthRight != null ? (int)_boarderWidthRight : _boarderWidth) -
                (_pixelPaddingLeft != null ? (int)_pixelPaddingLeft : _pixelPadding) -
                (_pixelPaddingRight != null ? (int)_pixelPaddingRight : _pixelPadding);
            _availableWidth = availWidth;

            //Defered Execution --> Effectively cached as long as we don't modify the list
            //NOTE: if we SetMenuPositions() we MUST re-cache the array, since it calls Y+=h
            //loop body every time it is EXECUTED.
            var children = _children.Where(c => c is IMenuItem).Select(c => c as IMenuItem).ToArray();
            foreach (var c in children)
            {
                c.SetPosition(x, y, availWidth);
                // Items stack downward with _itemSpacing between them. Starting at y=15 with
                // heights 20 and 30 and spacing 5, they are placed at 15 and 40.
                y += c.GetHeight() + _itemSpacing;
            }
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            //By Default Windows applications look better with a 5 px padding.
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

            // When no alignment arg is given, the menu becomes Top/Left, replacing the Center
            // values set by the field initializers.
            _verticalAlign = (MenuVertAlignment)(Configurable.InitEnum<MenuVertAlignment>(args, "VerticalAlign") ?? MenuVertAlignment.Top);
            _horizontalAlign = (MenuHorAlignment)(Configurable.InitEnum<MenuHorAlignment>(args, "HorizontalAlign") ?? MenuHorAlignment.Left);

            // The per-side overrides are read after the uniform values, and a per-side value wins
            // wherever both are present.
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
        /// A resize re-runs the same two-step layout as a change to the children.
        /// </summary>
        public override void Size()
        {
            base.Size();
            CalculatePositions();
            SetMenuPositions();
        }

        protected void CalculatePositions()
        {
            #region Horizontal
            switch (_horizontalAlign)
            {
                /*********************/
                case MenuHorAlignment.Center:
                    // Half of the unused columns go on the left. With MenuColWidth 50, 20 screen
                    // columns and a 4-column menu, 800 pixels are free and the menu starts at 400,
                    // before margin and border are added.
                    var drawSpace = _engine.MenuColWidth * (_screenCols - _colWidthCount);
                    var startPoint = drawSpace / 2;
                    _x = startPoint +
                        (_pixelMarginLeft != null ? (int)_pixelMarginLeft : _pixelMargin) +
                        (_boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth)
                        #region CameraX
                        + (int)(_engine.Camera?.Position.X ?? 0);
                        #endregion
                    break;
                case MenuHorAlignment.Left:
                    _x = (_pixelMarginLeft != null ? (int)_pixelMarginLeft : _pixelMargin) +
                        (_boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth)
                        #region CameraX
                        + (int)(_engine.Camera?.Position.X ?? 0);
                        #endregion
                    break;
                case MenuHorAlignment.Right:
                    // The menu's column span ends at NativeWidth. With NativeWidth 1000 and 4
                    // columns of 50, it starts at 800, and the left margin and border are added
                    // after that.
                    _x = _engine.NativeWidth - 
                        (_engine.MenuColWidth * _colWidthCount) +
                        (_pixelMarginLeft != null ? (int)_pixelMarginLeft : _pixelMargin)+
                        (_boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth)
                        #region CameraX
                        + (int)(_engine.Camera?.Position.X ?? 0);
                        #endregion
                    break;
            }
            //Don't factor in boarders and opposing padding since this menu
            //is going to crawl all over the screen.
            _width = ((_engine.MenuColWidth * _colWidthCount) -
                (_pixelMarginLeft != null ? (int)_pixelMarginLeft : _pixelMargin) -
                (_pixelMarginRight != null ? (int)_pixelMarginRight : _pixelMargin)-
                (_boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth)-
                (_boarderWidthRight != null ? (int)_boarderWidthRight : _boarderWidth));
            #endregion

            #region Vertical
            switch (_verticalAlign)
            {
                /*********************/
                case MenuVertAlignment.Bottom:
                    // Bottom alignment subtracts the full total height, margins and borders
                    // included, then steps back in past the top margin and border.
                    _y = _engine.NativeHeight - GetTotalHeight() +
                        (_pixelMarginTop != null ? (int)_pixelMarginTop : _pixelMargin) +
                        (_boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth)
                        #region CameraY
                        + (int)(_engine.Camera?.Position.Y ?? 0);
                        #endregion
                    break;
                case MenuVertAlignment.Center:
                    // Centres the content height alone, using integer halving. NativeHeight 600
                    // with content 65 gives 535 / 2 = 267, and the top margin and border are added
                    // after that.
                    var drawSpace = (_engine.NativeHeight - GetContentHeight());
                    var startPoint = drawSpace / 2;
                    _y = startPoint +
                        (_pixelMarginTop != null ? (int)_pixelMarginTop : _pixelMargin)+
                        (_boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth)
                        #region CameraY
                        + (int)(_engine.Camera?.Position.Y ?? 0);
                        #endregion
                    break;
                case MenuVertAlignment.Top:
                    _y = (_pixelMarginTop != null ? (int)_pixelMarginTop : _pixelMargin) +
                        (_boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth)
                        #region CameraY
                        + (int)(_engine.Camera?.Position.Y ?? 0);
                        #endregion
                    break;
            }
            // This height is shared by the background and the left and right border bands.
            _height = (GetContentHeight() +
                (_pixelPaddingTop != null ? (int)_pixelPaddingTop : _pixelPadding) +
                (_pixelPaddingBottom != null ? (int)_pixelPaddingBottom : _pixelPadding));
            #endregion

            //Background concerns margin and that's it.
            _drawRec = new Rectangle(_drawX, _drawY, _drawWidth, _drawHeight);

            //Drawing positions are only updated if size or position ever changes.
            CalculateBoarder();
        }

        /// <summary>
        /// Border bands sit outside the _x/_y/_width/_height box. Top and left end at _y and _x,
        /// while right and bottom start at _x+_width and _y+_height. This must run after those four
        /// values are final. Results are stored in screen coordinates, so Draw only issues
        /// SpriteBatch calls.
        /// </summary>
        protected void CalculateBoarder()
        {
            #region TOP
            var scrX = _x;
            // With _y = 100 and a top border of 3, the top band covers y 97 to 99.
            var scrY = _y - (_boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth);
            var scrWidth = _width;
            var scrHeight = _boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth;
            _boarderTopDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion

            #region RIGHT
            scrX = _x + _width;
            scrY = _y;
            scrWidth = _boarderWidthRight != null ? (int)_boarderWidthRight : _boarderWidth;
            scrHeight = _height;
            _boarderRightDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion

            #region BOTTOM
            scrX = _x;
            scrY = _y + _height;
            scrWidth = _width;
            scrHeight = _boarderWidthBottom != null ? (int)_boarderWidthBottom : _boarderWidth;
            _boarderBottomDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion

            #region LEFT
            scrX = _x - (_boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth);
            scrY = _y;
            scrWidth = _boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth;
            scrHeight = _height;
            _boarderLeftDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion

            #region TOP RIGHT
            // The corners fill the squares where two bands meet. Each corner is sized by the
            // adjoining border widths.
            scrX = _x + _width;
            scrY = _y - (_boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth);
            scrWidth = _boarderWidthRight != null ? (int)_boarderWidthRight : _boarderWidth;
            scrHeight = _boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth;
            _boarderTRDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion

            #region BOTTOM RIGHT
            // This reuses scrX and scrWidth from the top-right corner, so it has to stay directly
            // after it.
            scrY = _y + _height;
            scrHeight = _boarderWidthBottom != null ? (int)_boarderWidthBottom : _boarderWidth;
            _boarderBRDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion

            #region TOP LEFT
            scrX = _x - (_boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth);
            scrY = _y - (_boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth);
            scrWidth = _boarderWidthLeft != null ? (int)_boarderWidthLeft : _boarderWidth;
            scrHeight = _boarderWidthTop != null ? (int)_boarderWidthTop : _boarderWidth;
            _boarderTLDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion

            #region BOTTOM LEFT
            // This reuses scrX and scrWidth from the top-left corner.
            scrY = _y + _height;
            scrHeight = _boarderWidthBottom != null ? (int)_boarderWidthBottom : _boarderWidth;
            _boarderBLDrawRec = _engine.ConvertNativeToScreen(new Rectangle(scrX, scrY, scrWidth, scrHeight));
            #endregion
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            
            //If the camera has moved - recalc all the positional attributes
            //for the menu
            if(_engine.Camera?.HasMoved ?? false)
            {
                CalculatePositions();
                SetMenuPositions();
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            Rectangle drawRec = new Rectangle();
            // The background covers the content and padding box and sits inside the border bands.
            var p = _engine.ConvertNativeToScreen(_x, _y);
            drawRec.X = p.Item1;
            drawRec.Y = p.Item2;
            drawRec.Width = _engine.ConvertHorizontalNativePixelToScreen(_width);
            drawRec.Height = _engine.ConvertVerticalNativePixelToScreen(_height);

            if(_backgroundText != null)
                drawArgs.SpriteBatch.Draw(_backgroundText, drawRec, null, Color.White, 0.0f,
                    Vector2.Zero, SpriteEffects.None, Z);
            // Borders are drawn after the background, at the same depth Z.
            if (HasBoarderTexture())
                DrawBoarderTexture(drawArgs);
        }

        /// <summary>
        /// Borders are drawn only when the shared texture is set or all eight piece textures are
        /// set. A partial set of pieces on its own draws nothing.
        /// </summary>
        protected bool HasBoarderTexture()
        {
            if(_boarderTexture != null)
                return true;
            if (_boarderTopTexture != null && _boarderBottomTexture != null
                && _boarderRightTexture != null && _boarderLeftTexture != null
                && _boarderTRTexture != null && _boarderBRTexture != null
                && _boarderTLTexture != null && _boarderBLTexture != null)
                return true;
            return false;
        }

        protected void DrawBoarderTexture(DrawArgs drawArgs)
        {
            // Each piece uses its own texture when one is set and falls back to the shared
            // _boarderTexture otherwise.
            drawArgs.SpriteBatch.Draw(_boarderTopTexture ?? _boarderTexture, _boarderTopDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderRightTexture ?? _boarderTexture, _boarderRightDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderBottomTexture ?? _boarderTexture, _boarderBottomDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderLeftTexture ?? _boarderTexture, _boarderLeftDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderTRTexture ?? _boarderTexture, _boarderTRDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderBRTexture ?? _boarderTexture, _boarderBRDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderTLTexture ?? _boarderTexture, _boarderTLDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
            drawArgs.SpriteBatch.Draw(_boarderBLTexture ?? _boarderTexture, _boarderBLDrawRec, null, Color.White, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z);
        }
    }
}
