// Stand-in for Farseer Physics (not served by any package registry): only the members that
// Evlalin.Physics calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// The corner points of a shape, in simulation units relative to its body.
    /// </summary>
    public class Vertices : List<Vector2>
    {
    }

    public static class PolygonTools
    {
        /// <summary>
        /// A rectangle of the given half extents around centre, turned by angle radians.
        /// </summary>
        public static Vertices CreateRectangle(float hx, float hy, Vector2 center, float angle)
        {
            var cos = (float)Math.Cos(angle);
            var sin = (float)Math.Sin(angle);
            var verts = new Vertices();
            foreach (var corner in new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) })
                verts.Add(center + new Vector2(corner.X * cos - corner.Y * sin, corner.X * sin + corner.Y * cos));
            return verts;
        }
    }
}

namespace FarseerPhysics.Collision.Shapes
{
    public class PolygonShape
    {
        public FarseerPhysics.Common.Vertices Vertices { get; private set; }
        public float Density { get; private set; }

        public PolygonShape(FarseerPhysics.Common.Vertices vertices, float density)
        {
            Vertices = vertices;
            Density = density;
        }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// The touching of two fixtures, handed to their collision handlers.
    /// </summary>
    public class Contact
    {
        public FarseerPhysics.Dynamics.Fixture FixtureA { get; private set; }
        public FarseerPhysics.Dynamics.Fixture FixtureB { get; private set; }

        public Contact(FarseerPhysics.Dynamics.Fixture fixtureA, FarseerPhysics.Dynamics.Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
        }
    }
}

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static FarseerPhysics.Dynamics.Body CreateBody(FarseerPhysics.Dynamics.World world, object userData)
        {
            var body = new FarseerPhysics.Dynamics.Body() { UserData = userData };
            world.Bodies.Add(body);
            return body;
        }
    }
}
