/*
 * Camera contract: position, rotation, zoom, relative moves, a per-frame update and a transform
 * matrix for drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main
{
    public interface ICamera
    {
        Vector2 Position { get; set; }
        float Rotation { get; set; }
        bool HasMoved { get; }
        float Zoom { get; set; }
        Matrix GetTransformation(GraphicsDevice graphicsDevice);
        void Move(Vector2 distance);
        void Update();
    }
}
