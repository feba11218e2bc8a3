namespace Evlalin.Main
{
    /// <summary>
    ///  Used to subscribe to mouse clicks.
    /// </summary>
    /// <param name="clickArgs">Specifies the click, use update's MouseState to differentiate between clicks.</param>
    public delegate void ClickEvent(ClickArgs clickArgs);
}
