using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main
{
    /// <summary>
    /// View transform for the scene: position, rotation and zoom combined into one matrix.
    /// </summary>
    public interface ICamera
    {
        Vector2 Position { get; set; }
        float Rotation { get; set; }
        bool HasMoved { get; }
        float Zoom { get; set; }
        /// <summary>
        /// Takes the device so the matrix can depend on viewport size.
        /// </summary>
        Matrix GetTransformation(GraphicsDevice graphicsDevice);
        void Move(Vector2 distance);
        void Update();
    }
}
