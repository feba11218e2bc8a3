/*
 * Turns one pointer sample, from touch or mouse, into a single argument type. Each sample carries
 * its screen position, its native position, a pressed or released state and a pressure. Parse
 * leaves GameTime unset and Previous null for the caller to fill.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Evlalin.Main
{
    public class ClickArgs
    {
        public Vector2 Location { get; set; }
        public Vector2 NativeLocation { get; set; }
        public GameTime GameTime { get; set; }

        public TouchLocationState TouchState { get; set; }
        public float Pressure { get; set; }

        /// <summary>
        /// Links to an earlier sample, which the caller assigns after parsing so handlers can
        /// compare positions across frames.
        /// </summary>
        public ClickArgs Previous { get; set; }

        /// <summary>
        /// Location is the raw touch position. NativeLocation maps it back to the native surface:
        /// less the layer's centring offset, divided by its Scale.
        /// </summary>
        public static ClickArgs Parse(TouchLocation touch, IEvlalinLayer engine)
        {
            return new ClickArgs()
            {
                Location = touch.Position,
                NativeLocation = new Vector2((touch.Position.X - engine.HorizontalOffset) / engine.Scale, (touch.Position.Y - engine.VerticalOffset) / engine.Scale),
                TouchState = touch.State,
                Pressure = touch.Pressure,
                Previous = null
            };
        }

        /// <summary>
        /// Only the left button counts: pressed gives Pressed and pressure 1, anything else gives
        /// Released and 0. Example: with HorizontalOffset 80, VerticalOffset 0 and Scale 1.5, a
        /// mouse at (230, 150) gives NativeLocation (100, 100).
        /// </summary>
        public static ClickArgs Parse(MouseState state, IEvlalinLayer engine)
        {
            return new ClickArgs()
            {
                Location = state.Position.ToVector2(),
                NativeLocation = new Vector2((state.Position.X - engine.HorizontalOffset) / engine.Scale, (state.Position.Y - engine.VerticalOffset) / engine.Scale),
                TouchState = state.LeftButton == ButtonState.Pressed ? TouchLocationState.Pressed : TouchLocationState.Released,
                Pressure = state.LeftButton == ButtonState.Pressed ? 1 : 0,
                Previous = null
            };
        }
    }
}
