namespace Evlalin.Menus
{
    /// <summary>
    /// Interface for percent bar menu items
    /// </summary>
    public interface IPercentBar
    {
        /// <summary>
        /// Maximum value the bar represents; CurrentValue is shown as a fraction of it.
        /// </summary>
        int Total { get; set; }
        int CurrentValue { get; set; }
        /// <summary>
        /// Sets the value at once, whereas CurrentValue may animate toward it.
        /// </summary>
        void FastSetValue(int value);
    }
}
