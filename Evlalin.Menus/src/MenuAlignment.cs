/*
 * Horizontal and vertical placement choices for laying out menus.
 */
using Evlalin.Main;

namespace Evlalin.Menus
{
    public enum MenuHorAlignment { Left, Center, Right }
    public enum MenuVertAlignment { Top, Center, Bottom }
}
