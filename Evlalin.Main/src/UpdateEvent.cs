using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main
{
    /// <summary>
    /// Anonymous delegate.
    /// </summary>
    /// <param name="updateArgs"></param>
    public delegate void UpdateEvent(UpdateArgs updateArgs);
}
