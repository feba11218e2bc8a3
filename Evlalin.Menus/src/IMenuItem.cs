using Evlalin.Main;

namespace Evlalin.Menus
{
    /// <summary>
    /// Interface for child items of a menu
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// Size in pixels used by the owning menu when laying out items.
        /// </summary>
        int GetHeight();
        int GetWidth();
        /// <summary>
        /// availableWidth lets the item apply its own horizontal alignment inside the menu column.
        /// </summary>
        void SetPosition(int x, int y, int availableWidth);
    }
}
