// Stand-in for Farseer Physics (not served by any package registry): only the members that
// Evlalin.Physics calls.
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    /// <summary>
    /// Converts between display pixels and simulation units at one fixed ratio.
    /// </summary>
    public static class ConvertUnits
    {
        public const float DisplayUnitsPerSimUnit = 64f;

        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits / DisplayUnitsPerSimUnit;
        }

        public static Vector2 ToSimUnits(Vector2 displayUnits)
        {
            return displayUnits / DisplayUnitsPerSimUnit;
        }

        public static Vector2 ToSimUnits(float x, float y)
        {
            return new Vector2(x, y) / DisplayUnitsPerSimUnit;
        }

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * DisplayUnitsPerSimUnit;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * DisplayUnitsPerSimUnit;
        }
    }
}
