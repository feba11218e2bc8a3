namespace Evlalin.Main
{
    /// <summary>
    /// Used to subscribe to the OnDraw method of the establish layer.
    /// </summary>
    public delegate void DrawEvent(DrawArgs drawArgs);
}
