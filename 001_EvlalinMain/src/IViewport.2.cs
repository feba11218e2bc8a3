using System;

namespace Evlalin.Main
{
    /// <summary>
    /// Implemented by Evlalin.Main. Provides control of the viewport size.
    /// </summary>
    public interface IViewport
    {
           /// <summary>
        /// Gets the viewport windows width in the actual scale.
        /// </summary>
        int ViewportWidth { get; }

        /// <summary>
        /// Gets the viewport windows height in the actual scale.
        /// </summary>
        int ViewportHeight { get; }

        /// <summary>
        /// Converts normal coordinates to be viewport coordinates.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        Tuple<int, int> ConvertNativeToScreen(int x, int y);
    }
}
