namespace Evlalin.Menus.CommandMenus
{
    /// <summary>
    /// An interface for child items of VerticalMultiCommandMenu
    /// </summary>
    public interface IDependentMenuItem
    {
        /// <summary>
        /// Flag signaling to the toggle item that all required fields (set on the toggle menu) has been selected
        /// </summary>
        bool AllRequiredFields { get; set; }
    }
}
