/*
 * A menu button that draws a texture with centred text and runs a four-state machine (Normal,
 * Pushed, Selected, Disabled) on each Update from mouse, touch and keyboard input. Initialize
 * reads textures, colours, font and command settings from an argument dictionary. Size then works
 * out the screen-space button rectangle and text position. SetPosition must be called to supply
 * the available width, and it recomputes both. Draw picks a texture and text colour for the
 * current state and falls back to the normal ones when a state has none. Pressing and releasing on
 * the button calls Select, which can dispatch CommandMsg once until Deselect clears Selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Evlalin.Menus.CommandMenus;
using Evlalin.Main;

namespace Evlalin.Menus
{
    public class BtnMenuItem : GameObject, ISelectableMenuItem, IDependentMenuItem
    {
        /// <summary>
        /// Width passed to SetPosition, and zero until then. Size run from Initialize therefore
        /// centres on a zero width: a Width of 40 gives an edge of -20, so the button starts 20
        /// left of X.
        /// </summary>
        int _availableWidth;
        /// <summary>
        /// Button rectangle already converted to screen space. It is used both for drawing and for
        /// every mouse and touch hit test.
        /// </summary>
        Rectangle _drawRec;
        /// <summary>
        /// Screen-space top-left of the text, worked out in Size.
        /// </summary>
        Vector2 _vecText;

        /// <summary>
        /// Keys of the Initialize argument dictionary. Only NormalTexture is required; the other
        /// textures and colours fall back to the normal ones in Draw.
        /// </summary>
        public const string ARG_SpriteFontName = "SpriteFontName";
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

        public string Text { get; set; }

        public MessageArgs CommandMsg { get; set; }
        public string CommandName { get; set; }
        public bool JustSelected { get; set; }
        public bool Selected { get; set; }

        public bool AllRequiredFields
        {
            get { return _AllRequiredFields; }
            // Setting false forces Disabled from any state, and Update then ignores all input.
            // Setting true only moves Disabled back to Normal; any other state is kept, so
            // Selected stays Selected.
            set
            {
                // If required fields is set true but the button is greyed out,
                // set it back to the normal state...
                _AllRequiredFields = value;
                if (value && _curState == BtnStates.Disabled)
                {
                    _curState = BtnStates.Normal;
                }
                else if (!value && _curState != BtnStates.Disabled)
                {
                    _curState = BtnStates.Disabled;
                }
            }
        }

        public enum BtnStates
        {
            Normal,
            Selected,
            Pushed,
            Disabled
        }

        SpriteFont _font = null;
        float _fontScale = 1.0f;
        Color _color = Color.Black;
        Color? _colorSelected = null;
        Color? _colorDisabled = null;
        Color? _colorPushed = null;
        Vector2 _position = Vector2.Zero;
        MenuHorAlignment _align = MenuHorAlignment.Center;
        Texture2D _btnNormal = null;
        Texture2D _btnSelected = null;
        Texture2D _btnDisabled = null;
        Texture2D _btnPushed = null;
        BtnStates _curState = BtnStates.Normal;
        bool _broadcastMsg = false;

        // set true if the BtnMenu SHOULD check AllRequiredFields
        protected bool _requireRequiredFields = false;
        // set when AllRequiredFields is true
        protected bool _AllRequiredFields = false;


        public BtnMenuItem(EvlalinLayer layer) : base(layer)
        {
            this.Text = "";
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            this.JustSelected = false;
            this.Selected = false;

            // The font must be loaded before Size runs at the end, because Size measures Text with
            // it.
            _font = InitFont(args, ARG_SpriteFontName, base._engine);
            InitColor(args, ARG_Color, ref _color);
            InitColor(args, ARG_ColorSelected, ref _colorSelected);
            InitColor(args, ARG_ColorDisabled, ref _colorDisabled);
            InitColor(args, ARG_ColorPushed, ref _colorPushed);
            this.Text = InitString(ARG_Text, args);
            _btnNormal = InitTexture(args, ARG_BtnNormalText, base._engine);
            _btnPushed = InitTexture(args, ARG_BtnPushedText, base._engine);
            _btnDisabled = InitTexture(args, ARG_BtnDisabledText, base._engine);
            _btnSelected = InitTexture(args, ARG_BtnSelectedText, base._engine);
            InitBool(args, ARG_BroadcastMsg, ref _broadcastMsg);
            this.CommandName = InitString(ARG_CommandName, args);
            InitBool(args, ARG_RequireRequiredFields, ref _requireRequiredFields);
            // CommandMsg is taken only when the value is a MessageArgs; any other type leaves it
            // unchanged.
            if (args.ContainsKey(ARG_CommandMsg) && args[ARG_CommandMsg] is MessageArgs)
                CommandMsg = args[ARG_CommandMsg] as MessageArgs;

            // The normal texture is the fallback for every other state in Draw, which is why it is
            // the one mandatory texture.
            if (_btnNormal == null)
            {
                throw new ArgumentException(String.Format("A BtnMenuItem requries a '{0}' Texture2D argument."
                    , ARG_BtnNormalText));
            }

            this.Size();
        }

        public override void Size()
        {
            base.Size(); 

            // The engine scale is applied when the text is drawn, while the centring below uses
            // the unscaled measurement in native units.
            _fontScale = base._engine.Scale;

            // This centres the button in the width given by SetPosition. For example, an
            // available width of 300 and a Width of 40 give an edge of 130, so the button starts
            // at X + 130.
            int btnEdgeWidth = (_availableWidth - Width) / 2;
            int btnX = X + btnEdgeWidth;
            
            _drawRec = base._engine.ConvertNativeToScreen(new Rectangle(
                btnX
                , Y
                , Width
                , Height));

            // The text is centred inside the button. For example, Width 200, Height 50 and text
            // measuring 80 by 20 give offsets of 60 and 15 from the button's corner.
            Vector2 strSize = _font.MeasureString(Text);
            int textX = (int)((Width - strSize.X) / 2);
            int textY = (int)((Height - strSize.Y) / 2);

            _vecText = _engine.ConvertNativeToScreen(new Vector2(btnX + textX, Y + textY));
        }

        public int GetHeight()
        {
            return base.Height;
        }

        public int GetWidth()
        {
            return base.Width;
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            // Input is sampled once per Update, and each state below reads this same snapshot.
            MouseState ms = Mouse.GetState();
            TouchCollection tc = TouchPanel.GetState();

            switch (_curState)
            {
                // Disabled is left only when AllRequiredFields is set true.
                case (BtnStates.Disabled):
                    break;

                case (BtnStates.Normal):

                    // Pressed here is the held mouse button, not a new click, so dragging onto the
                    // button with the button down also pushes it. Touches are checked only if the
                    // mouse did not already push it.
                    if ( ms.LeftButton == ButtonState.Pressed 
                        && _drawRec.Contains(ms.Position))
                    {
                        _curState = BtnStates.Pushed;
                    }

                    if(_curState == BtnStates.Normal)
                    {
                        foreach (TouchLocation tl in tc)
                        {
                            if (tl.State == TouchLocationState.Pressed
                                && _drawRec.Contains(tl.Position))
                            {
                                _curState = BtnStates.Pushed;
                            }
                        }
                    }
                    break;

                case (BtnStates.Pushed):

                    // Holding the mouse down inside keeps the button Pushed. Releasing inside
                    // selects it. Moving the pointer outside, pressed or not, drops back to
                    // Normal.
                    if (ms.LeftButton == ButtonState.Released && _drawRec.Contains(ms.Position))
                    {
                        Select();
                        _curState = BtnStates.Selected;
                    }
                    else if(!_drawRec.Contains(ms.Position))
                    {
                        _curState = BtnStates.Normal;
                    }

                    // Touch is checked only when the mouse left the state Pushed, and only while
                    // the panel reports touches. Every touch released counts as the finger
                    // lifting, which selects the button. Touches only off the button cancel the
                    // push.
                    if (_curState == BtnStates.Pushed && tc.Count > 0)
                    {
                        // These flags record whether any touch that is not Released lies on or off
                        // the button. The button stays Pushed while any such touch is on it.
                        bool onButton = false;
                        bool offButton = false;
                        foreach (TouchLocation tl in tc)
                        {
                            if (tl.State == TouchLocationState.Released)
                                continue;
                            if (_drawRec.Contains(tl.Position))
                            {
                                onButton = true;
                            }
                            else
                            {
                                offButton = true;
                            }
                        }

                        // Example: a single Released touch sets neither flag, so the button is
                        // selected. A single moved touch outside sets only offButton, so it
                        // returns to Normal. One touch on and one off keeps it Pushed.
                        if (!onButton && !offButton)
                        {
                            Select();
                            _curState = BtnStates.Selected;
                        }
                        else if (offButton && !onButton)
                        {
                            _curState = BtnStates.Normal;
                        }
                    }

                    break;

                case (BtnStates.Selected):
                    // Select does nothing while Selected is still true, so these keys only act
                    // again after Deselect.
                    if (Keyboard.GetState().IsKeyDown(Keys.Enter)
                        || Keyboard.GetState().IsKeyDown(Keys.Space))
                            Select(); //keep the selected state for consistancy.
                            
                    // A new mouse press or touch inside goes back to Pushed, so the button can be
                    // chosen again after the next release.
                    if (ms.LeftButton == ButtonState.Pressed && _drawRec.Contains(ms.Position))
                        _curState = BtnStates.Pushed;


                    if (_curState == BtnStates.Selected)
                    {
                        foreach (TouchLocation tl in tc)
                        {
                            if (tl.State == TouchLocationState.Pressed
                                && _drawRec.Contains(tl.Position))
                            {
                                _curState = BtnStates.Pushed;
                            }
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

            // The state colour applies only to the text. The texture is drawn with a White tint,
            // so it appears unmodified.
            switch (_curState)
            {
                case (BtnStates.Disabled):
                    c = _colorDisabled ?? _color;
                    t = _btnDisabled ?? _btnNormal;
                    break;
                case (BtnStates.Pushed):
                    c = _colorPushed ?? _color;
                    t = _btnPushed ?? _btnNormal;
                    break;
                case (BtnStates.Selected):
                    c = _colorSelected ?? _color;
                    t = _btnSelected ?? _btnNormal;
                    break;
                default:
                    c = _color;
                    t = _btnNormal;
                    break;
            }
            
            // The text gets a layer depth just above the texture's Z, so depth sorting keeps text
            // and button image in a fixed order.
            drawArgs.SpriteBatch.DrawString(_font, Text, _vecText
                , c, 0, Vector2.Zero, _fontScale, SpriteEffects.None, Z + .0001f);
            
            drawArgs.SpriteBatch.Draw(t, _drawRec, null, Color.White, 0, Vector2.Zero
                , SpriteEffects.None, Z);
        }

        /// <summary>
        /// Size must run after X, Y or the width changes, because both the button rectangle and the
        /// text position are cached in screen space.
        /// </summary>
        public void SetPosition(int x, int y, int availableWidth)
        {
            this.X = x;
            this.Y = y;
            _availableWidth = availableWidth;
            this.Size();
        }

        /// <summary>
        /// Selected is separate from _curState. Only the first call sets the flags and dispatches.
        /// This class clears JustSelected only in Initialize.
        /// </summary>
        public void Select()
        {
            if (!Selected)
            {
                Selected = true;
                JustSelected = true;
                // broadcast command messages when the MenuItem is selected.
                if (_broadcastMsg && CommandMsg != null) _engine.Disbatch(CommandMsg);
            }
        }
        /// <summary>
        /// This clears only Selected and leaves the visual state as it is. Select can then run
        /// again on the next push and release.
        /// </summary>
        public void Deselect()
        {
            Selected = false;
        }
    }
}
