/*
 * Renders an image toggle that flips between Normal and Selected on a full press-and-release,
 * reading the mouse and touch panel directly each update. Initialize loads images, tints, the
 * group name and the disabled flag from the argument dictionary, and it rejects a missing normal
 * image. Size converts the native bounds into _drawRec, which Update uses for hit tests and Draw
 * uses as the target. Update ignores all input for 250 ms after any state change. A press must
 * begin inside the rectangle, and its release switches state and dispatches ToggledOn or
 * ToggledOff with the toggle group. A Disabled item reacts to no input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Evlalin.Main.Menus.CommandMenus
{
    public class ImageToggleMenuItem : GameObject, IToggleMenuItem
    {
        #region Constants

        /// <summary>
        /// Keys read from the args dictionary in Initialize; only NormalImage is required.
        /// </summary>
        public const string ARG_NormalImage = "NormalImage";
        public const string ARG_SelectedImage = "SelectedImage";
        public const string ARG_DisabledImage = "DisabledImage";
        public const string ARG_SelectedTint = "SelectedTint";
        public const string ARG_DisabledTint = "DisabledTint";
        public const string ARG_ToggleGroup = "ToggleGroup";
        public const string ARG_Disabled = "Disabled";

        #endregion Constants

        #region Instance Fields

        /// <summary>
        /// Initialize writes this field directly, which leaves _lastStateChange at its construction
        /// time; only the CurState setter restarts the cooldown.
        /// </summary>
        protected ToggleMenuItemState _CurState;

        protected Texture2D _normalTexture;
        protected Texture2D _selectedTexture;
        protected Texture2D _disabledTexture;
        /// <summary>
        /// Screen-space bounds rebuilt by Size, shared by the hit test in Update and the
        /// destination in Draw.
        /// </summary>
        public Rectangle _drawRec;
        /// <summary>
        /// Set when a press starts inside _drawRec; a release while it is still set performs the
        /// toggle.
        /// </summary>
        protected bool _pressedDown = false;
        /// <summary>
        /// Whether the last checked update read a press, so a press is known to begin inside.
        /// </summary>
        private bool _wasDown = false;

        /// <summary>
        /// Tints apply in Draw only when the matching state has no texture of its own.
        /// </summary>
        protected Color? _disabledColor = default(Color?);
        protected Color? _selectedColor = default(Color?);

        private int _availableWidth;

        /// <summary>
        /// Update reads no input until more than minMsBtwnStateChange milliseconds have passed
        /// since this time, including right after construction.
        /// </summary>
        private DateTime _lastStateChange = DateTime.Now;
        const int minMsBtwnStateChange = 250;

        #endregion Instance Fields

        #region Properties

        /// <summary>
        /// Assigning through this property restarts the input cooldown.
        /// </summary>
        public ToggleMenuItemState CurState
        {
            get
            {
                return _CurState;
            }
            set
            {
                _CurState = value;
                _lastStateChange = DateTime.Now;
            }
        }

        public string Value { get; protected set;  }

        public string ToggleGroup { get; protected set; }

        #endregion Properties

        #region Constructors

        public ImageToggleMenuItem(IEvlalinLayer layer)
            : base(layer)
        {
        }

        #endregion Constructors

        #region Instance Methods

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            _normalTexture = Configurable.InitTexture(args, ARG_NormalImage, _engine);
            _selectedTexture = Configurable.InitTexture(args, ARG_SelectedImage, _engine);
            _disabledTexture = Configurable.InitTexture(args, ARG_DisabledImage, _engine);
            Configurable.InitColor(args, ARG_SelectedTint, ref _selectedColor);
            Configurable.InitColor(args, ARG_DisabledTint, ref _disabledColor);

            bool isDisabled = false;
            Configurable.InitBool(args, ARG_Disabled, ref isDisabled);

            ToggleGroup = Configurable.InitString(ARG_ToggleGroup, args);

            // Sizing runs before validation, so _drawRec already holds the converted bounds when
            // the checks below run.
            Size();

            if (_normalTexture == null)
                throw new ArgumentException($"A '{ARG_NormalImage}' arg must be supplied to a '{GetType()}'");

            // The initial state is set on the field, so setup does not restart the cooldown clock.
            if(isDisabled)
                _CurState = ToggleMenuItemState.Disabled;
            else
                _CurState = ToggleMenuItemState.Normal;
        }

        /// <summary>
        /// Must run after any move or resize; otherwise hit tests and drawing keep using the old
        /// screen rectangle.
        /// </summary>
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

            // During the cooldown nothing runs, including the _wasDown update, so the next checked
            // frame compares against the last frame read before the change.
            if ((DateTime.Now - _lastStateChange).TotalMilliseconds > minMsBtwnStateChange)
            {
                var pressed = false;
                var loc = Vector2.Zero;
                // The mouse's left button takes priority, and touch is read only while that button
                // is up.
                if (Mouse.GetState().LeftButton == ButtonState.Pressed)
                {
                    pressed = true;
                    loc = Mouse.GetState().Position.ToVector2();
                }

                if (!pressed)
                {
                    var touches = TouchPanel.GetState();
                    foreach (var t in touches)
                    {
                        // The first touch still down counts. MonoGame reports Pressed only in the
                        // frame a touch begins and Moved in later frames, so both mean held.
                        if (t.State == TouchLocationState.Pressed ||
                            t.State == TouchLocationState.Moved)
                        {
                            loc = t.Position;
                            pressed = true;
                            break;
                        }
                    }
                }

                // Trace: a press inside sets _pressedDown, held frames change nothing, and the
                // release sets Selected and dispatches ToggledOn. The !_wasDown test means a press
                // already held at the previous checked update cannot start one, so dragging in
                // from outside does nothing.
                if (CurState == ToggleMenuItemState.Normal)
                {
                    // A press must start inside the rectangle. Moving outside while held cancels
                    // it, and a release after that toggles.
                    if (pressed && !_wasDown && !_pressedDown && _drawRec.Contains(loc))
                    {
                        _pressedDown = true;
                    }
                    else if (!pressed && _pressedDown)
                    {
                        _pressedDown = false;
                        CurState = ToggleMenuItemState.Selected;

                        // Sends this item's Name with ToggleGroup as the only argument.
                        _engine.Disbatch(Name, "Family", "ToggledOn", new Dictionary<string, object>()
                        {
                            { ARG_ToggleGroup, ToggleGroup }
                        });
                    }
                    else if (pressed && !_drawRec.Contains(loc))
                    {
                        _pressedDown = false;
                    }
                }
                else if (CurState == ToggleMenuItemState.Selected)
                {
                    // The same press-and-release cycle as in Normal, turning the item back off.
                    if (pressed && !_wasDown && !_pressedDown && _drawRec.Contains(loc))
                    {
                        _pressedDown = true;
                    }
                    else if (!pressed && _pressedDown)
                    {
                        _pressedDown = false;
                        CurState = ToggleMenuItemState.Normal;

                        _engine.Disbatch(Name, "Family", "ToggledOff", new Dictionary<string, object>()
                        {
                            { ARG_ToggleGroup, ToggleGroup }
                        });
                    }
                    else if (pressed && !_drawRec.Contains(loc))
                    {
                        _pressedDown = false;
                    }
                }
                // Stored for the edge test on the next checked frame.
                _wasDown = pressed;
            }
        }

        /// <summary>
        /// A state texture takes priority over a tint, and a tint applies only when that texture is
        /// absent. Normal always uses the normal image in white. Example: Selected with neither
        /// SelectedImage nor SelectedTint draws exactly like Normal.
        /// </summary>
        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);

            Texture2D tex = _normalTexture;
            var color = Color.White;
            if (CurState == ToggleMenuItemState.Selected && _selectedTexture != null)
                tex = _selectedTexture;
            else if(CurState == ToggleMenuItemState.Selected)
                color = _selectedColor ?? Color.White;
            else if (CurState == ToggleMenuItemState.Disabled && _disabledTexture != null)
                tex = _disabledTexture;
            else if(CurState == ToggleMenuItemState.Disabled)
                color = _disabledColor ?? Color.White;

            // Stretches the chosen texture to _drawRec at layer depth Z.
            drawArgs.SpriteBatch.Draw(
                tex, _drawRec, null, color, 0.0f,
                Vector2.Zero, SpriteEffects.None, Z
                );
        }

        public int GetHeight()
        {
            return Height;
        }

        public int GetWidth()
        {
            return Width;
        }

        /// <summary>
        /// Stores the new native position and rebuilds the screen rectangle through Size; the
        /// item's own Width and Height are unchanged.
        /// </summary>
        public void SetPosition(int x, int y, int availableWidth)
        {
            X = x;
            Y = y;
            _availableWidth = availableWidth;
            Size();
        }

        #endregion Instance Methods
    }
}
