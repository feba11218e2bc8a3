// Stand-in for Farseer Physics (not served by any package registry): only the members that
// Evlalin.Physics calls. Bodies move by their velocity, fixtures overlap as axis-aligned
// rectangles, and moving bodies are kept out of static solid ones; rotation is not solved.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);
    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);

    public class World
    {
        public Vector2 Gravity;

        internal List<Body> Bodies = new List<Body>();
        private HashSet<Tuple<Fixture, Fixture>> _touching = new HashSet<Tuple<Fixture, Fixture>>();

        public World(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public void Step(float dt)
        {
            // Every non-static body gets gravity and forces here, kinematic ones included. In
            // Farseer a kinematic body moves only by its set velocity and ignores gravity and
            // forces.
            foreach (var body in Bodies.Where(b => !b.IsStatic))
            {
                if (!body.IgnoreGravity)
                    body.LinearVelocity += Gravity * dt;
                body.LinearVelocity += body.Force / body.Mass * dt;
                body.Force = Vector2.Zero;
                // Each axis moves on its own, so a body stopped by a wall still slides along it.
                MoveBlocked(body, new Vector2(body.LinearVelocity.X * dt, 0));
                MoveBlocked(body, new Vector2(0, body.LinearVelocity.Y * dt));
            }

            var fixtures = Bodies.SelectMany(b => b.Fixtures).ToList();
            for (int i = 0; i < fixtures.Count; i++)
            {
                for (int j = i + 1; j < fixtures.Count; j++)
                {
                    var a = fixtures[i];
                    var b = fixtures[j];
                    if (a.Body == b.Body || (a.Body.IsStatic && b.Body.IsStatic))
                        continue;
                    var pair = Tuple.Create(a, b);
                    var overlapping = a.Bounds().Touches(b.Bounds());
                    if (overlapping && _touching.Add(pair))
                    {
                        var contact = new Contact(a, b);
                        // The bool the handlers return is ignored, so every touching pair is
                        // reported and nothing else changes. In Farseer, returning false from
                        // OnCollision disables that contact.
                        a.OnCollision?.Invoke(a, b, contact);
                        b.OnCollision?.Invoke(b, a, contact);
                    }
                    else if (!overlapping && _touching.Remove(pair))
                    {
                        a.OnSeparation?.Invoke(a, b);
                        b.OnSeparation?.Invoke(b, a);
                    }
                }
            }
        }

        /// <summary>
        /// Moves a body along one axis; a solid body stops flush against the first static solid in
        /// its way, so the two touch.
        /// </summary>
        private void MoveBlocked(Body body, Vector2 move)
        {
            if (move == Vector2.Zero)
                return;
            body.Position += move;
            if (body.IsSensor)
                return;
            // Only static bodies block movement here, so two dynamic bodies pass through each
            // other, where Farseer would resolve the collision.
            foreach (var other in Bodies.Where(b => b != body && b.IsStatic && !b.IsSensor))
            {
                foreach (var fixture in body.Fixtures)
                {
                    foreach (var solid in other.Fixtures)
                    {
                        var box = fixture.Bounds();
                        var wall = solid.Bounds();
                        if (!box.Intersects(wall))
                            continue;
                        if (move.X > 0) body.Position -= new Vector2(box.Max.X - wall.Min.X, 0);
                        if (move.X < 0) body.Position += new Vector2(wall.Max.X - box.Min.X, 0);
                        if (move.Y > 0) body.Position -= new Vector2(0, box.Max.Y - wall.Min.Y);
                        if (move.Y < 0) body.Position += new Vector2(0, wall.Max.Y - box.Min.Y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A fixture's outline in world simulation units, as an axis-aligned box.
    /// </summary>
    internal struct Box
    {
        public Vector2 Min;
        public Vector2 Max;

        private const float Slop = 0.0001f;

        /// <summary>
        /// True when the boxes overlap by more than a rounding error.
        /// </summary>
        public bool Intersects(Box other)
        {
            return Min.X < other.Max.X - Slop && other.Min.X < Max.X - Slop && Min.Y < other.Max.Y - Slop && other.Min.Y < Max.Y - Slop;
        }

        /// <summary>
        /// True when the boxes overlap or meet edge to edge.
        /// </summary>
        public bool Touches(Box other)
        {
            return Min.X <= other.Max.X + Slop && other.Min.X <= Max.X + Slop && Min.Y <= other.Max.Y + Slop && other.Min.Y <= Max.Y + Slop;
        }
    }

    public class Body
    {
        private BodyType _bodyType = BodyType.Static;

        internal List<Fixture> Fixtures = new List<Fixture>();
        internal Vector2 Force = Vector2.Zero;

        public object UserData { get; set; }
        public Vector2 Position { get; set; }
        public float Rotation { get; private set; }
        public Vector2 LinearVelocity { get; set; }
        public float Friction { get; set; }
        public bool IgnoreGravity { get; set; }
        public bool IsSensor { get; set; }

        public BodyType BodyType
        {
            get { return _bodyType; }
            set { _bodyType = value; if (value == BodyType.Static) LinearVelocity = Vector2.Zero; }
        }

        public bool IsStatic
        {
            get { return _bodyType == BodyType.Static; }
            set { BodyType = value ? BodyType.Static : BodyType.Dynamic; }
        }

        /// <summary>
        /// Density times area over the body's fixtures; a body without area weighs 1.
        /// </summary>
        public float Mass
        {
            get
            {
                var mass = Fixtures.Sum(f => f.Shape.Density * f.Area());
                return mass > 0 ? mass : 1f;
            }
        }

        internal Body()
        {
        }

        public void SetTransform(Vector2 position, float rotation)
        {
            Position = position;
            // Rotation is only stored: Bounds ignore it, so a turned fixture still overlaps as its
            // unrotated box. Farseer rotates the shape.
            Rotation = rotation;
        }

        public Fixture CreateFixture(PolygonShape shape)
        {
            var fixture = new Fixture(this, shape);
            Fixtures.Add(fixture);
            return fixture;
        }

        public void ApplyForce(Vector2 force)
        {
            Force += force;
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            LinearVelocity += impulse / Mass;
        }
    }

    public class Fixture
    {
        public OnCollisionEventHandler OnCollision;
        public OnSeparationEventHandler OnSeparation;

        public Body Body { get; private set; }
        public PolygonShape Shape { get; private set; }
        public object UserData { get; set; }

        internal Fixture(Body body, PolygonShape shape)
        {
            Body = body;
            Shape = shape;
        }

        internal Box Bounds()
        {
            return Bounds(Body.Position);
        }

        internal Box Bounds(Vector2 origin)
        {
            var box = new Box { Min = new Vector2(float.MaxValue), Max = new Vector2(float.MinValue) };
            foreach (var vertex in Shape.Vertices)
            {
                box.Min = Vector2.Min(box.Min, origin + vertex);
                box.Max = Vector2.Max(box.Max, origin + vertex);
            }
            return box;
        }

        internal float Area()
        {
            var box = Bounds(Vector2.Zero);
            return (box.Max.X - box.Min.X) * (box.Max.Y - box.Min.Y);
        }
    }
}
