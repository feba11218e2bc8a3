/*
 * A clickable menu button that draws a texture and centred text for its current state, and moves
 * between Normal, Pushed, Selected and Disabled from mouse, touch and keyboard input. Initialize
 * reads fonts, colours, textures and command settings from an argument dictionary, then calls
 * Size. Size computes the screen draw rectangle, a camera-shifted click rectangle and the text
 * position. SetPosition supplies the row position and the width to align within, and sizes the
 * button again. Update polls input every frame and, on a release inside the button, calls Select,
 * which raises Selected and JustSelected and may dispatch CommandMsg; the menu that holds the
 * button polls Selected and calls Deselect to reset it, and AllRequiredFields can force the
 * Disabled state.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using Evlalin.Main.Menus.CommandMenus;

namespace Evlalin.Main.Menus
{
    public class BtnMenuItem : GameObject, ISelectableMenuItem, IDependentMenuItem
    {
        //args
        public const string ARG_SpriteFontName = "SpriteFontName";
        /// <summary>
        /// Keys looked up in the Initialize argument dictionary; the selected, disabled and pushed
        /// colours and textures are optional, and Draw falls back to the normal ones when they are
        /// missing.
        /// </summary>
        public const string ARG_Color = "Color";
        public const string ARG_ColorSelected = "ColorSelected";
        public const string ARG_ColorDisabled = "ColorDisabled";
        public const string ARG_ColorPushed = "ColorPushed";
        public const string ARG_Text = "Text";
        public const string ARG_MenuHorAlignment = "MenuHorAlignment";
        public const string ARG_BtnNormalText = "NormalTexture";
        public const string ARG_BtnSelectedText = "SelectedTexture";
        public const string ARG_BtnDisabledText = "DisabledTexture";
        public const string ARG_BtnPushedText = "PushedTexture";
        public const string ARG_BroadcastMsg = "BroadcastMsg";
        public const string ARG_CommandName = "CommandName";
        public const string ARG_CommandMsg = "CommandMsg";
        public const string ARG_RequireRequiredFields = "RequireRequiredFields";

        public enum BtnStates { Normal, Selected, Pushed, Disabled };

        public string Text { get; set; }

        public MessageArgs CommandMsg { get; set; }
        public string CommandName { get; set; }

        /// <summary>
        /// Select sets this together with Selected; Deselect clears only Selected and leaves this
        /// flag unchanged.
        /// </summary>
        public bool JustSelected { get; set; }
        public bool Selected { get; set; }
        private SpriteFont _font = null;
        private float _fontScale = 1;
        private Color _color = Color.Black;
        /// <summary>
        /// Null means that state is drawn with _color.
        /// </summary>
        private Color? _colorSelected = null;
        private Color? _colorDisabled = null;
        private Color? _colorPushed = null;
        private Vector2 _position = Vector2.Zero;
        private MenuHorAlignment _align = MenuHorAlignment.Center;
        private Rectangle _drawRec, _clickRec;

        private Texture2D _btnNormal = null;
        private Texture2D _btnSelected = null;
        private Texture2D _btnDisabled = null;
        private Texture2D _btnPushed = null;

        private BtnStates _curState = BtnStates.Normal;
        private Vector2 _vecText;
        /// <summary>
        /// Width of the slot the button is aligned within, set by SetPosition; it is 0 until
        /// SetPosition is called.
        /// </summary>
        private int _availableWidth;
        private bool _broadcastMsg = false;
        protected bool _requireRequiredFields = false;
        protected bool _AllRequiredFields = false;

        public bool AllRequiredFields { 
            get{
                return _AllRequiredFields;
            }
            set
            {
                _AllRequiredFields = value;
                // Setting true only leaves Disabled, so a Pushed or Selected button keeps its
                // state. Setting false disables, from any state, a button configured with
                // RequireRequiredFields.
                if (value && _curState == BtnStates.Disabled)
                {
                    _curState = BtnStates.Normal;
                }
                else if (!value && _requireRequiredFields && _curState != BtnStates.Disabled)
                    _curState = BtnStates.Disabled;
            }
        }

        public BtnMenuItem(EvlalinLayer layer) : base(layer)
        {
            Text = "";
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            // Both flags are reset so a reinitialised button starts unselected.
            JustSelected = false;
            Selected = false;


            //Init font
            _font = Configurable.InitFont(args, ARG_SpriteFontName, _engine);

            //Init colors
            Configurable.InitColor(args, ARG_Color, ref _color );
            Configurable.InitColor(args, ARG_ColorSelected, ref _colorSelected);
            Configurable.InitColor(args, ARG_ColorDisabled, ref _colorDisabled);
            Configurable.InitColor(args, ARG_ColorPushed, ref _colorPushed);

            Text = Configurable.InitString(ARG_Text, args);

            // A null result from InitEnum falls back to Center alignment.
            _align = (MenuHorAlignment)(Configurable.InitEnum<MenuHorAlignment>(args, ARG_MenuHorAlignment) ?? MenuHorAlignment.Center);

            _btnNormal = Configurable.InitTexture(args, ARG_BtnNormalText, _engine);
            _btnPushed = Configurable.InitTexture(args, ARG_BtnPushedText, _engine);
            _btnDisabled = Configurable.InitTexture(args, ARG_BtnDisabledText, _engine);
            _btnSelected = Configurable.InitTexture(args, ARG_BtnSelectedText, _engine);

            Configurable.InitBool(args, ARG_BroadcastMsg, ref _broadcastMsg);

            CommandName = Configurable.InitString(ARG_CommandName, args);

            Configurable.InitBool(args, ARG_RequireRequiredFields, ref _requireRequiredFields);

            // CommandMsg is only taken when the value already is a MessageArgs; otherwise the
            // property keeps its current value.
            if (args.ContainsKey(ARG_CommandMsg) && args[ARG_CommandMsg] is MessageArgs)
                CommandMsg = args[ARG_CommandMsg] as MessageArgs;


            // The normal texture is mandatory because every other state falls back to it in Draw;
            // the check runs only after all other arguments have been read.
            if(_btnNormal == null)
                throw new ArgumentException(string.Format("A BtnMenuItem requries a '{0}' Texture2D argument.",ARG_BtnNormalText));

            // At this point _availableWidth is still 0, so with Center alignment a 100-wide button
            // at X first sits at X - 50 until SetPosition recomputes it.
            Size();
        }

        public override void Size()
        {
            base.Size();
            // Text is drawn at the engine scale, while the centring below uses the unscaled
            // MeasureString size in native units before conversion to screen.
            _fontScale = _engine.Scale;

            int x_pos = X;
            int width_diff = 0;
            // Alignment shifts the box within the available width: with _availableWidth 400 and
            // Width 100, Center adds (400 - 100) / 2 = 150, Right adds 300 and Left keeps X.
            switch (_align)
            {
                case MenuHorAlignment.Center:
                    width_diff = (_availableWidth - Width) / 2;
                    x_pos = X + width_diff;
                    break;
                case MenuHorAlignment.Left:
                    break;
                case MenuHorAlignment.Right:
                    width_diff = (_availableWidth - Width);
                    x_pos = X + width_diff;
                    break;
            }

            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(x_pos, Y, Width, Height));
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(x_pos - _engine.CameraXOffset, Y - _engine.CameraYOffset, Width, Height)); //Controller uses _clickRec to see if something is clicked based on input... I want that to be after camera adjustment, but the drawing to be static.

            Vector2 lengthText = _font.MeasureString(Text);
            // Centres the measured string in the box; for example, Width 100 and text 60 wide give
            // an offset of 20, and integer division drops half a pixel on odd differences.
            int center_x_off_text = (int)(Width - lengthText.X) / 2;
            int center_y_off_text = (int)(Height - lengthText.Y) / 2;

            _vecText = _engine.ConvertNativeToScreen( new Vector2(x_pos + center_x_off_text,Y + center_y_off_text));

        }

        public int GetHeight()
        {
            return Height;
        }

        public int GetWidth()
        {
            return Width;
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            MouseState ms = Mouse.GetState();
            TouchCollection touches = TouchPanel.GetState();
            // Advances the state machine one step per frame; mouse and touch are read directly, so
            // only the current input, not the previous frame's, decides each transition.
            switch (_curState)
            {
                case BtnStates.Disabled:
                    //do nothing
                    break;
                case BtnStates.Normal:
                    // A press inside the click rectangle pushes the button; touches are checked
                    // only when the mouse has not already pushed it.
                    if (ms.LeftButton == ButtonState.Pressed && _clickRec.Contains(ms.Position))
                        _curState = BtnStates.Pushed;

                    if (_curState == BtnStates.Normal)
                    {
                        foreach (var touch in touches)
                        {
                            if (touch.State == TouchLocationState.Pressed && _clickRec.Contains(touch.Position))
                                _curState = BtnStates.Pushed;
                        }
                    }
                    break;
                case BtnStates.Pushed:
                    //if button was pressed, and now released, and still within the bounds of the box...
                    if (ms.LeftButton == ButtonState.Released && _clickRec.Contains(ms.Position))
                    {
                        Select();
                        _curState = BtnStates.Selected;
                    }
                    else if (!_clickRec.Contains(ms.Position))
                    {
                        //if the cursor drags away
                        _curState = BtnStates.Normal;
                    }

                    // Touch is consulted only when the mouse left the state at Pushed, and only
                    // while the panel reports touches. A touch reported as released counts as
                    // lifted.
                    if (_curState == BtnStates.Pushed && touches.Count > 0)
                    {
                        bool foundInBtn = false;
                        bool foundNotInBtn = false;
                        foreach (var touch in touches)
                        {
                            if (touch.State == TouchLocationState.Released)
                                continue;
                            if (_clickRec.Contains(touch.Position))
                            {
                                foundInBtn = true;
                            }
                            else
                            {
                                foundNotInBtn = true;
                            }
                        }
                        //every touch was lifted
                        //so the user released the touch
                        if (!foundInBtn && !foundNotInBtn)
                        {
                            Select();
                            _curState = BtnStates.Selected;
                        }
                        //all touches are outside the button
                        else if (foundNotInBtn && !foundInBtn)
                            _curState = BtnStates.Normal;
                    }


                    break;
                case BtnStates.Selected:
                    // Select does nothing while the Selected flag is already true.
                    if ((Keyboard.GetState().IsKeyDown(Keys.Enter) || Keyboard.GetState().IsKeyDown(Keys.Space)))
                        Select();
                    
                    // A new press inside puts the button back into Pushed.
                    if (ms.LeftButton == ButtonState.Pressed && _clickRec.Contains(ms.Position))
                        _curState = BtnStates.Pushed;

                    if (_curState == BtnStates.Selected)
                    {
                        foreach (var touch in touches)
                        {
                            if (touch.State == TouchLocationState.Pressed && _clickRec.Contains(touch.Position))
                                _curState = BtnStates.Pushed;
                        }
                    }

                   break;
            }


        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            Color c;
            Texture2D t;
            // Each state uses its own colour and texture, falling back to the normal ones when
            // they were not configured.
            switch (_curState)
            {
                case BtnStates.Disabled:
                    c = _colorDisabled ?? _color;
                    t = _btnDisabled ?? _btnNormal;
                    break;
                case BtnStates.Pushed:
                    c = _colorPushed ?? _color;
                    t = _btnPushed ?? _btnNormal;
                    break;
                case BtnStates.Selected:
                    c = _colorSelected ?? _color;
                    t = _btnSelected ?? _btnNormal;
                    break;
                default:
                    c = _color;
                    t = _btnNormal;
                    break;
            }
            // The text is 0.0001 off the texture's layer depth so the two are never drawn at the
            // same depth.
            drawArgs.SpriteBatch.DrawString(_font,Text, _vecText, c, 0, Vector2.Zero, _fontScale, SpriteEffects.None, Z + .0001f);
            drawArgs.SpriteBatch.Draw(t, _drawRec, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Z);
        }

        /// <summary>
        /// Called with the row position and the width to align within; the rectangles are
        /// recomputed at once.
        /// </summary>
        public void SetPosition(int x,int y, int availableWidth)
        {
            X = x;
            Y = y;
            _availableWidth = availableWidth;
            Size();
        }

        public void Select()
        {
            // This guard means repeated calls while already selected neither dispatch again nor
            // change JustSelected.
            if (!Selected)
            {
                Selected = true;
                JustSelected = true;

                // A broadcast happens only when BroadcastMsg was configured true and a CommandMsg
                // exists.
                if(_broadcastMsg && CommandMsg != null)
                    _engine.Disbatch(CommandMsg);
            }
        }

        public void Deselect()
        {
            // Clears the flag that VerticalCommandMenu.Update polls when it looks for a choice.
            Selected = false;
            // A button disabled for missing required fields stays Disabled.
            if (_curState != BtnStates.Disabled)
                _curState = BtnStates.Normal;
        }
    }
}
