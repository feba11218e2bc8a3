using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;

namespace Evlalin.Menus
{
    /// <summary>
    /// This menu item draws a bar whose width follows a value out of a total.  It can be used for
    /// progress bars, power, losses, uploads, etc.
    /// 
    /// The main things to pay attention to when setting up this menu item are the textures you use.
    /// 
    /// Color textures:
    /// Up to 3 different textures can be given: a good, a warning and a critical one, each with a "low" percent.
    /// While the displayed value is above the good low percent the good texture is used, above the warning low percent
    /// the warning texture is used, otherwise the critical texture.  For colors you don't want, just use a null texture,
    /// but at least one of them must be set.
    /// 
    /// The bar is drawn just above its parent's Z, and the overlay just above the bar.
    /// 
    /// Overlay:
    /// Provide the overlay texture to draw it over the full width of the bar.
    /// 
    /// </summary>
    public class PercentBar : GameObject, IMenuItem, IPercentBar
    {
        /// <summary>
        /// Native-pixel position set by SetPosition; Draw uses this rather than the GameObject
        /// position.
        /// </summary>
        private int _x;
        private int _y;

        public const double DEFAULT_Step = 20;
        public const float DEFAULT_LowGoodPercent = 60f;
        public const float DEFAULT_LowWarningPercent = 25f;
        public const float DEFAULT_LowCriticalPercent = 0f;

        public const string ARG_GoodTexture = "GoodTexture";
        public const string ARG_WarningTexture = "WarningTexture";
        public const string ARG_CriticalTexture = "CriticalTexture";
        public const string ARG_OverlayTexture = "OverlayTexture";
        public const string ARG_ValueUpdateMsg = "ValueUpdateMsg";
        public const string ARG_Step = "Step";
        public const string ARG_LowGoodPercent = "LowGoodPercent";
        public const string ARG_LowWarningPercent = "LowWarningPercent";
        public const string ARG_LowCriticalPercent = "LowCriticalPercent";

        public int Total { get; set; }
        public int CurrentValue { get; set; }

        private Texture2D _goodTexture = null;
        private Texture2D _warningTexture = null;
        private Texture2D _criticalTexture = null;
        private Texture2D _overlayTexture = null;
        private float _lowGoodPercent = DEFAULT_LowGoodPercent;
        private float _lowWarningPercent = DEFAULT_LowWarningPercent;
        private float _lowCriticalPercent = DEFAULT_LowCriticalPercent;
        private double _step = DEFAULT_Step;
        private double _displayValue = 0;
        private MessageValueDescription _msgValDesc = null;

        public PercentBar(IEvlalinLayer layer)
            : base(layer)
        {

        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _msgValDesc = args.InitObject<MessageValueDescription>(ARG_ValueUpdateMsg);
            args.InitDouble(ARG_Step, ref _step);
            args.InitFloat(ARG_LowGoodPercent, ref _lowGoodPercent);
            args.InitFloat(ARG_LowWarningPercent, ref _lowWarningPercent);
            args.InitFloat(ARG_LowCriticalPercent, ref _lowCriticalPercent);

            _goodTexture = args.InitTexture(ARG_GoodTexture, _engine);
            _warningTexture = args.InitTexture(ARG_WarningTexture, _engine);
            _criticalTexture = args.InitTexture(ARG_CriticalTexture, _engine);
            _overlayTexture = args.InitTexture(ARG_OverlayTexture, _engine);

            if (_goodTexture == null && _warningTexture == null && _criticalTexture == null) 
                throw new ArgumentException(String.Format("At least on color texture must be set ('{0}', '{1}', or '{2}')", ARG_GoodTexture, ARG_WarningTexture, ARG_CriticalTexture));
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
            _x = x;
            _y = y;
            Width = availableWidth;
        }

        /// <summary>
        /// Set the percent bar's value as well as it's display value - so in the next draw, the display value will match CurrentValue
        /// </summary>
        /// <param name="value"></param>
        public void FastSetValue(int value)
        {
            CurrentValue = value;
            _displayValue = value;
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            // Step is in value units per second, so easing does not depend on frame rate. Example:
            // Step 20 at 60 fps moves about 0.33 per frame.
            double amt = _step * updateArgs.GameTime.ElapsedGameTime.TotalSeconds;
            if (_displayValue > CurrentValue)
            {
                // Snaps to the target once it is closer than one frame's step, so the display
                // value never overshoots or oscillates around it.
                if (_displayValue - CurrentValue < amt || _displayValue - amt < CurrentValue) _displayValue = CurrentValue; else _displayValue -= amt;
            }
            else if (_displayValue < CurrentValue)
            {
                // Mirror of the downward case: the final partial step lands exactly on
                // CurrentValue.
                if (CurrentValue - _displayValue < amt || _displayValue + amt > CurrentValue) _displayValue = CurrentValue; else _displayValue += amt;
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            // Bar goes just in front of its parent, and the overlay another 0.01 in front. Both
            // are clamped to 1, the top of the SpriteBatch layer-depth range.
            float curZ = (Parent?.Z ?? Z) + 0.01f;
            if (curZ > 1) curZ = 1;
            drawArgs.SpriteBatch.Draw(FindCurColor(), _engine.ConvertNativeToScreen(new Rectangle(_x, _y, GetCurWidth(), Height)), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, curZ);
            if (_overlayTexture != null)
            {
                float overlayZ = (Parent?.Z ?? Z) + 0.02f;
                if (overlayZ > 1) overlayZ = 1;
                drawArgs.SpriteBatch.Draw(_overlayTexture, _engine.ConvertNativeToScreen(new Rectangle(_x, _y, Width, Height)), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, overlayZ);
            }
        }

        public override void Message(MessageArgs msgArgs)
        {
            if (_msgValDesc != null)
            {
                object val = _msgValDesc.GetValue(msgArgs);
                // Only int values are taken; any other value type in the message leaves
                // CurrentValue unchanged.
                if (val is int) CurrentValue = val as int? ?? 0;
            }
        }

        /// <summary>
        /// Chooses the texture from the eased display value, not CurrentValue, so the colour
        /// changes as the bar passes a threshold. Example: display 30 of Total 100 is 30%, above
        /// the 25% warning low, so the warning texture is used. If only one texture is set, that
        /// one is returned at every percent.
        /// </summary>
        protected Texture2D FindCurColor()
        {
            float per = (float)_displayValue / Total * 100;
            if (per > _lowGoodPercent && _goodTexture != null || (_warningTexture == null && _criticalTexture == null)) return _goodTexture;
            if (per > _lowWarningPercent && _warningTexture != null || (_goodTexture == null && _criticalTexture == null)) return _warningTexture;
            if (_criticalTexture != null || (_goodTexture == null && _warningTexture == null)) return _criticalTexture;
            // Good and warning set without critical: the warning band reaches down to 0.
            return _warningTexture;
        }

        /// <summary>
        /// Width scales with the display fraction. Example: Width 200, display 50 of Total 200
        /// gives 0.25, so 50 px.
        /// </summary>
        protected int GetCurWidth()
        {
            double per = (float)_displayValue / Total;
            return (int)(Width * per);
        }
    }
}
