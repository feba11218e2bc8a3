using Evlalin.Main;


namespace Evlalin.Menus.CommandMenus
{
    /// <summary>
    /// Disabled is kept apart from Normal so the item can refuse toggling.
    /// </summary>
    public enum ToggleMenuItemState { Normal, Selected, Disabled }

    /// <summary>
    /// Interface for a menu item that can be toggled and selected
    /// </summary>
    public interface IToggleMenuItem : IMenuItem
    {
        /// <summary>
        /// Set by the owning menu as well, e.g. to Normal when a newer toggle evicts this item from
        /// a full group.
        /// </summary>
        ToggleMenuItemState CurState { get; set; }
        /// <summary>
        /// Toggle group name, Related toggle items need the same name, typically set on the toggle menu
        /// </summary>
        string ToggleGroup { get; }
        /// <summary>
        /// The value stored on the toggle item
        /// </summary>
        string Value { get; }
    }
}
