namespace Evlalin.Main
{
    /// <summary>
    /// Anonoymous delegate .
    /// </summary>
    /// <param name="clickArgs"></param>
    public delegate void ClickEvent(ClickArgs clickArgs);
}
