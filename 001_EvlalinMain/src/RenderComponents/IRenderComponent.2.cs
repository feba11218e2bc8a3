namespace Evlalin.Main.RenderComponents
{
    /// <summary>
    /// All render components must implement this interface.
    /// </summary>
    public interface IRenderComponent : IComponent
    {
        /// <summary>
        /// Render components add drawing to the update contract of IComponent.
        /// </summary>
        void Draw(DrawArgs drawArgs);
    }
}
