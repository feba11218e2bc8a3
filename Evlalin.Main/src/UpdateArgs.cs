/*
 * Passes the framework's GameTime to each update handler.
 */
using Microsoft.Xna.Framework;

namespace Evlalin.Main
{
    public class UpdateArgs
    {
        public GameTime GameTime { get; set; }
    }
}
