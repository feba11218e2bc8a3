using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main
{
    /// <summary>
    /// Anonoymous delegate .
    /// </summary>
    /// <param name="drawArgs"></param>
    public delegate void DrawEvent(DrawArgs drawArgs);
}
