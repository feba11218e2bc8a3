/*
 * Draws a single image that flips between a normal and a selected state when pressed and released,
 * polling the mouse and touch panel itself in Update instead of relying on Click. Initialize loads
 * the textures and tints and picks the starting state, Size and SetPosition keep the screen-space
 * rectangle used for both hit testing and drawing, and Draw picks texture and tint from the
 * current state. Each completed toggle sets CurState, which stamps the time, and dispatches a
 * ToggledOn or ToggledOff message carrying the toggle group. Input is ignored for 250 ms after any
 * state change, and a disabled item does not react to input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Evlalin.Main;

namespace Evlalin.Menus.CommandMenus
{
    /// <summary>
    /// A menu item whose sole function is to toggle two image states on or off in a similiar context to a spinner menu.
    /// </summary>
    public class ImageToggleMenuItem : GameObject, IToggleMenuItem
    {
        protected ToggleMenuItemState _CurState;
        public ToggleMenuItemState CurState
        {
            get
            {
                return _CurState;
            }
            set
            {
                _CurState = value;
                // Every assignment through the property, including from another object, restarts
                // the quiet period that Update checks, so input is blocked for the next 250 ms.
                _lastStateChange = DateTime.Now;
            }
        }

        public string Value { get; protected set; } // On or Off
        public string ToggleGroup { get; protected set; } // Controls if this work like radio buttons, name of the group

        public const string ARG_NormalImage = "NormalImage";
        public const string ARG_SelectedImage = "SelectedImage";
        public const string ARG_DisabledImage = "DisabledImage";
        public const string ARG_SelectedTint = "SelectedTint";
        public const string ARG_DisabledTint = "DisabledTint";
        public const string ARG_ToggleGroup = "ToggleGroup";
        public const string ARG_Disabled = "Disabled";

        protected Texture2D _normalTexture;
        protected Texture2D _selectedTexture;
        protected Texture2D _disabledTexture;
        /// <summary>
        /// True between a press that began inside the rectangle and its release; a release while
        /// this is set completes the toggle.
        /// </summary>
        protected bool _pressedDown = false;

        /// <summary>
        /// Tints applied to the normal texture when the matching state texture is missing; null
        /// means white.
        /// </summary>
        protected Color? _disabledColor = null;
        protected Color? _selectedColor = null;

        private DateTime _lastStateChange = DateTime.Now;

        /// <summary>
        /// Screen-space rectangle derived from the native X, Y, Width and Height, used for both
        /// drawing and hit testing, so it must be refreshed through Size whenever position or size
        /// changes.
        /// </summary>
        public Rectangle _drawRec;
        private int _availableWidth;

        //This prevents intermixing with other states
        private const int minMsBtwnStateChange = 250;

        //Whether the last checked update read a press, so a press is known to begin inside
        private bool _wasClicked = false;

        public ImageToggleMenuItem(IEvlalinLayer layer)
            : base(layer)
        {

        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _normalTexture = args.InitTexture(ARG_NormalImage, _engine);
            _selectedTexture = args.InitTexture(ARG_SelectedImage, _engine);
            _disabledTexture = args.InitTexture(ARG_DisabledImage, _engine);
            args.InitColor(ARG_SelectedTint, ref _selectedColor);
            args.InitColor(ARG_DisabledTint, ref _disabledColor);
            bool disabled = false;
            args.InitBool(ARG_Disabled, ref disabled);
            ToggleGroup = Configurable.InitString(ARG_ToggleGroup, args);

            // Size runs before the texture check, so the draw rectangle comes from whatever Width
            // and Height the base initialization produced.
            Size();

            if (_normalTexture == null) throw new ArgumentException(String.Format("A '{0}' arg must be supplied to a '{1}'", ARG_NormalImage, this.GetType()));
            // The field is written directly, so the construction-time stamp is kept and the first
            // quiet period counts from when the item was constructed.
            if (disabled) _CurState = ToggleMenuItemState.Disabled; else _CurState = ToggleMenuItemState.Normal;
        }

        public override void Size()
        {
            base.Size();
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, Width, Height));
        }

        public override void Click(ClickArgs eventArgs)
        {
            base.Click(eventArgs);
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            // DateTime.Now is wall-clock time, not game time, so the quiet period keeps running
            // while the game is paused or slowed.
            if ((DateTime.Now - _lastStateChange).TotalMilliseconds > minMsBtwnStateChange)
            {
                bool clicked = false;
                Vector2 position = Vector2.Zero;
                // The mouse takes precedence: touch is polled only when the left button is up, and
                // then the first touch that is pressed or moved supplies the position.
                if (Mouse.GetState().LeftButton == ButtonState.Pressed)
                {
                    clicked = true;
                    position = Mouse.GetState().Position.ToVector2();
                }

                if (!clicked)
                {
                    TouchCollection tc = TouchPanel.GetState();
                    foreach (TouchLocation loc in tc)
                    {
                        if (loc.State == TouchLocationState.Pressed || loc.State == TouchLocationState.Moved)
                        {
                            position = loc.Position;
                            clicked = true;
                            break;
                        }
                    }
                }

                if (CurState == ToggleMenuItemState.Normal)
                {
                    // A press arms the item only on its first frame (_wasClicked false) and only
                    // if it starts inside the rectangle, so dragging a held button onto the item
                    // does not arm it.
                    if (clicked && !_wasClicked && !_pressedDown && _drawRec.Contains(position))
                    { //waiting for click to release while in _pressedDown mode
                        _pressedDown = true;
                    }
                    else if (!clicked && _pressedDown)
                    { //click finished
                        // The release position is not checked: once armed, letting go anywhere
                        // toggles, unless the pointer was seen outside while still held.
                        _pressedDown = false;
                        CurState = ToggleMenuItemState.Selected;
                        // Example: a Normal item pressed and released inside becomes Selected and
                        // sends ToggledOn with its ToggleGroup; the next such cycle, at least 250
                        // ms later, sends ToggledOff.
                        _engine.Disbatch(this.Name, "Family", "ToggledOn", new Dictionary<string, object>
                                                                        {
                                                                            { ARG_ToggleGroup, ToggleGroup }
                                                                        });
                    }
                    else if (clicked && !_drawRec.Contains(position))
                    {
                        // Moving the held pointer outside cancels the pending toggle; moving back
                        // in does not re-arm it, because the press is no longer on its first
                        // frame.
                        _pressedDown = false;
                    }
                }
                else if (CurState == ToggleMenuItemState.Selected)
                {
                    if (clicked && !_wasClicked && !_pressedDown && _drawRec.Contains(position))
                    { //waiting for click to release while in _pressedDown mode
                        _pressedDown = true;
                    }
                    else if (!clicked && _pressedDown)
                    { //click finished
                        _pressedDown = false;
                        CurState = ToggleMenuItemState.Normal;
                        _engine.Disbatch(this.Name, "Family", "ToggledOff", new Dictionary<string, object>
                                                                        {
                                                                            { ARG_ToggleGroup, ToggleGroup }
                                                                        });
                    }
                    else if (clicked && !_drawRec.Contains(position))
                    {
                        _pressedDown = false;
                    }
                }
                // Updated only once the quiet period has passed, so after a toggle it holds false,
                // and a press still held when the period ends counts as a new press.
                _wasClicked = clicked;
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            Texture2D tx = _normalTexture;
            Color color = Color.White;
            // A state texture is preferred; without one, the matching tint is used, or white.
            if (CurState == ToggleMenuItemState.Selected && _selectedTexture != null) tx = _selectedTexture;
            else if (CurState == ToggleMenuItemState.Selected) color = _selectedColor ?? Color.White;
            else if (CurState == ToggleMenuItemState.Disabled && _disabledTexture != null) tx = _disabledTexture;
            else if (CurState == ToggleMenuItemState.Disabled) color = _disabledColor ?? Color.White;

            // The source rectangle is null, so the whole texture is stretched to the draw
            // rectangle at layer depth Z.
            drawArgs.SpriteBatch.Draw(tx, _drawRec, null, color, 0, Vector2.Zero, SpriteEffects.None, Z);
        }

        public int GetHeight()
        {
            return Height;
        }

        public int GetWidth()
        {
            return Width;
        }

        public void SetPosition(int x, int y, int availableWidth)
        {
            X = x;
            Y = y;
            _availableWidth = availableWidth;
            // Size rebuilds the screen rectangle from the new X and Y; Width is left as it was, so
            // the image is not stretched to the available width.
            Size();
        }
    }
}
