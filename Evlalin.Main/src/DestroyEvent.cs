namespace Evlalin.Main
{
    /// <summary>
    /// Used to subscribe to destruction of an IGameObject.
    /// </summary>
    public delegate void DestroyEvent();
}
