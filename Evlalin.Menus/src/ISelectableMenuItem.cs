using Evlalin.Main;
using System.Linq;


namespace Evlalin.Menus
{
    /// <summary>
    /// Interface for a menu item that can be selected
    /// </summary>
    public interface ISelectableMenuItem : IMenuItem
    {
        /// <summary>
        /// Flag signifying if this menu item is currently selected by the active layer
        /// </summary>
        bool Selected { get; }
        /// <summary>
        /// Flag signifying if this menu item was just selected by the active menu
        /// </summary>
        bool JustSelected { get; }
        /// <summary>
        /// The command that the player selected this menu item
        /// </summary>
        string CommandName { get; }
        /// <summary>
        /// The MessageArgs that should be sent [by selection] from this menu item (if used by the active menu)
        /// </summary>
        MessageArgs CommandMsg { get; }

        /// <summary>
        /// Function to Selected This Menu item on the currently active layer
        /// </summary>
        void Select();
        /// <summary>
        /// Function to De-Selected This Menu item on the currently active layer
        /// </summary>
        void Deselect();
    }
}
