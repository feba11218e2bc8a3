/*
 * Holds a 2D camera's zoom, position and rotation and turns them into a view matrix. Setting Zoom
 * or Position, or calling Move, sets HasMoved, and Update clears it, so checking HasMoved before
 * the next Update shows whether the view changed since the last one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Evlalin.Main
{
    public class Camera2D : ICamera
    {
        protected float _zoom = 1f;
        protected Vector2 _Position = Vector2.Zero;

        IEvlalinLayer _layer = null;

        public float Zoom
        {
            get { return _zoom; }
            set {
                // Zoom never drops below 0.1, so 0.05 or any negative value is stored as 0.1.
                if (value < 0.1f) _zoom = 0.1f;
                else _zoom = value;
                HasMoved = true;
            }
        }

        public Vector2 Position
        {
            get { return _Position; }
            set { 
                _Position = value;
                HasMoved = true;
            }
        }

        protected float _Rotation
        {
            get { return _Rotation; }
            set
            {
                _Rotation = value;
                HasMoved = true;
            }
        }

        public float Rotation { get; set; }

        public bool HasMoved { get; protected set; }

        public Camera2D(IEvlalinLayer layer)
        {
            Zoom = 1f;
            Rotation = 0f;
            _layer = layer;
            Position = Vector2.Zero;

        }

        public void Update()
        {
            HasMoved = false;
        }

        public void Move(Vector2 distance)
        {
            Position += distance;
            HasMoved = true;
        }

        public Matrix GetTransformation(GraphicsDevice graphicsDevice)
        {
            // Translates by the negated Position, then rotates, then scales; with Position (100,
            // 50), Zoom 2 and no rotation, world point (110, 50) goes to (10, 0), then to (20, 0).
            return Matrix.CreateTranslation(new Vector3(Position * -1f, 0)) *
                Matrix.CreateRotationZ(Rotation) *
                Matrix.CreateScale(new Vector3(Zoom, Zoom, 1));
        }
    }
}
