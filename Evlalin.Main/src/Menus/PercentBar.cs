/*
 * Draws a horizontal bar whose filled width and texture track CurrentValue out of Total, easing
 * toward the target rather than jumping. Message extracts an int through the configured value
 * description and sets the target. Update moves _displayValue toward the target by Step units per
 * second. Draw picks the good, warning or critical texture from the eased percentage and stretches
 * the optional overlay across the full width. SetPosition stores the native position and uses the
 * available width as the full bar width, and FastSetValue jumps straight to a value.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.Menus
{
    public class PercentBar : GameObject, IMenuItem, IPercentBar
    {
        /// <summary>
        /// Denominator for both the fill width and the texture choice, in the same units as
        /// CurrentValue.
        /// </summary>
        public int Total { get; set; }

        public int CurrentValue { get; set; }

        /// <summary>
        /// Units per second the displayed value moves. Example: at the default of 20, a drop from
        /// 100 to 50 takes 2.5 s.
        /// </summary>
        public const double DEFAULT_Step = 20.0;
        /// <summary>
        /// Percent thresholds: above LowGood draws good, above LowWarning draws warning, and
        /// anything lower draws critical, subject to which textures are set.
        /// </summary>
        public const float DEFAULT_LowGoodPercent = 60.0f;
        public const float DEFAULT_LowWarningPercent = 25.0f;
        public const float DEFAULT_LowCriticalPercent = 0.0f;

        public const string ARG_GoodTexture = "GoodTexture";
        public const string ARG_WarningTexture = "WarningTexture";
        public const string ARG_CriticalTexture = "CriticalTexture";
        public const string ARG_OverlayTexture = "OverlayTexture";
        public const string ARG_ValueUpdateMsg = "ValueUpdateMsg";
        public const string ARG_Step = "Step";
        public const string ARG_LowGoodPercent = "LowGoodPercent";
        public const string ARG_LowWarningPercent = "LowWarningPercent";
        public const string ARG_LowCriticalPercent = "LowCriticalPercent";

        private Texture2D _goodTexture = null;
        private Texture2D _warningTexture = null;
        private Texture2D _criticalTexture = null;
        private Texture2D _overlayTexture = null;

        private float _lowGoodPercent = DEFAULT_LowGoodPercent;
        private float _lowWarningPercent = DEFAULT_LowWarningPercent;
        private float _lowCriticalPercent = DEFAULT_LowCriticalPercent;

        private double _step = DEFAULT_Step;
        /// <summary>
        /// Eased value that is actually drawn; it lags behind CurrentValue.
        /// </summary>
        private double _displayValue = 0;
        private MessageValueDescription _msgValDesc = null;
        /// <summary>
        /// Native position kept separately from X and Y, used for both the fill and the overlay.
        /// </summary>
        int _x;
        int _y;


        public PercentBar(IEvlalinLayer layer)
            : base(layer)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            _msgValDesc = Configurable.InitObject<MessageValueDescription>(args, ARG_ValueUpdateMsg);

            Configurable.InitDouble(args, ARG_Step, ref _step);
            Configurable.InitFloat(args, ARG_LowGoodPercent, ref _lowGoodPercent);
            Configurable.InitFloat(args, ARG_LowWarningPercent, ref _lowWarningPercent);
            Configurable.InitFloat(args, ARG_LowCriticalPercent, ref _lowCriticalPercent);


            _goodTexture = Configurable.InitTexture(args, ARG_GoodTexture, _engine);
            _warningTexture = Configurable.InitTexture(args, ARG_WarningTexture, _engine);
            _criticalTexture = Configurable.InitTexture(args, ARG_CriticalTexture, _engine);
            _overlayTexture = Configurable.InitTexture(args, ARG_OverlayTexture, _engine);

            // FindCurColor needs at least one fill texture to fall back on.
            if (_goodTexture == null && _warningTexture == null && _criticalTexture == null)
                throw new ArgumentException($"At least on color texture must be set ('{ARG_GoodTexture}', '{ARG_WarningTexture}', or '{ARG_CriticalTexture}')");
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

            // The full bar spans the available width, and the fill is a fraction of it.
            Width = availableWidth;
        }

        public void FastSetValue(int value)
        {
            CurrentValue = value;
            // Setting both values leaves Update nothing to animate.
            _displayValue = value;
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            // Largest change allowed this frame, e.g. 20 × 0.0167 s ≈ 0.33 units at 60 fps.
            var timeAvail = _step * updateArgs.GameTime.ElapsedGameTime.TotalSeconds;

            if (_displayValue > CurrentValue)
            {
                // Snaps to the target when the remaining gap is smaller than one frame's step, so
                // the value never overshoots. Example: 50.2 toward 50 with a step of 0.33 becomes
                // 50.
                if (_displayValue - CurrentValue < timeAvail || _displayValue - timeAvail < CurrentValue)
                    _displayValue = CurrentValue;
                else
                    _displayValue -= timeAvail;
            }
            else if (_displayValue < CurrentValue)
            {
                if (CurrentValue - _displayValue < timeAvail || _displayValue + timeAvail > CurrentValue)
                    _displayValue = CurrentValue;
                else
                    _displayValue += timeAvail;
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);
            // Depths are relative to the parent's Z, or to this bar's own Z without a parent. The
            // fill sits 0.01 above and the overlay 0.02 above, both capped at 1, the top of
            // SpriteBatch's 0–1 depth range.
            var parentZ = Parent?.Z ?? Z;
            var z = parentZ + 0.01f;

            if (z > 1)
                z = 1;

            drawArgs.SpriteBatch.Draw(
                FindCurColor(),
                _engine.ConvertNativeToScreen(new Rectangle(_x, _y, GetCurWidth(),Height)),
                null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, z
                );

            if (_overlayTexture != null)
            {
                var ovZ = parentZ + 0.02f;

                if (ovZ > 1)
                    ovZ = 1;

                drawArgs.SpriteBatch.Draw(
                    _overlayTexture, _engine.ConvertNativeToScreen(new Rectangle(_x, _y, Width, Height)),
                    null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, ovZ
                    );
            }
        }

        public override void Message(MessageArgs msgArgs)
        {
            if (_msgValDesc != null)
            {
                var val = _msgValDesc.GetValue(msgArgs);
                // Non-int values are ignored.
                if (val is int)
                    CurrentValue = (int)val;
            }
        }

        protected Texture2D FindCurColor()
        {
            // Trace with all three textures and thresholds 60/25: 50 of 100 fails the good test
            // and passes the warning test, so it draws warning, while 20 of 100 draws critical.
            // The || clauses mean a sole configured texture is returned at any percent.
            var perc = (float)_displayValue / Total * 100;

            if (perc > _lowGoodPercent && _goodTexture != null || (_warningTexture == null && _criticalTexture == null))
                return _goodTexture;

            if (perc > _lowWarningPercent && _warningTexture != null || (_goodTexture == null && _criticalTexture == null))
                return _warningTexture;

            if (_criticalTexture != null || (_goodTexture == null && _warningTexture == null))
                return _criticalTexture;

            // Good and warning set without critical: the warning band reaches down to 0.
            return _warningTexture;
        }

        protected int GetCurWidth()
        {
            // Fill width is truncated to whole pixels. Example: Width 200 with 37.5 of 100 gives
            // 75.
            double percent = (float)_displayValue / Total;
            return (int)(Width * percent);
        }
    }
}
