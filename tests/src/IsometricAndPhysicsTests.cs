/*
 * Checks isometric tiles, multi-tile buildings, Tiled map loading and colliders backed by a
 * Farseer world. Each test builds objects from JSON configs in a TestLayer, runs frames, and reads
 * pixels or object positions. World and Body build a physics world and 32-pixel colliding boxes,
 * and each physics test creates its world before its bodies. Private state is read through
 * TestLayer.Field where no public member shows it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Evlalin.Isometric;
using Evlalin.Main;
using Evlalin.Main.Tiled;
using Evlalin.Physics;
using Evlalin.Physics.Components;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Xunit;

namespace Evlalin.Tests
{
    public class IsometricAndPhysicsTests
    {
        [Fact]
        public void AnIsoTileDrawsAtItsPlaceAndAtAGridCell()
        {
            var layer = new TestLayer();
            var tile = layer.Create<IsoTile>(@"{ ""ObjectType"": ""Evlalin.Isometric.IsoTile"",
                ""Args"": { ""X"": ""3"", ""Y"": ""2"", ""Width"": ""32"", ""Height"": ""32"", ""Texture"": ""Red"" } }");
            layer.Frames();
            // Before Size is called, the tile draws at its own X and Y, so pixel (10, 10) lies
            // inside it.
            Assert.Equal(Color.Red, layer.Pixel(10, 10));

            // Cell (3, 2) of 32-pixel tiles, offset by (100, 10), starts at (196, 74).
            ((IIsoTile)tile).Size(32, 100, 10);
            layer.Frames();
            // (200, 80) lies 4 and 6 pixels inside that cell, since 3 * 32 + 100 = 196 and 2 * 32
            // + 10 = 74. Meanwhile the old place at (10, 10) is now empty.
            Assert.Equal(Color.Red, layer.Pixel(200, 80));
            Assert.Equal(Color.Black, layer.Pixel(10, 10));
        }

        [Fact]
        public void ABuildingLaysOneTilePerCellFromItsOwnPlace()
        {
            var layer = new TestLayer();
            var building = layer.Create<MultiTileBuilding>(@"{ ""ObjectType"": ""Evlalin.Isometric.MultiTileBuilding"",
                ""Args"": { ""X"": ""100"", ""Y"": ""50"", ""TileSize"": ""20"", ""Tile:0-0"": ""Red"", ""Tile:2-1"": ""Lime"", ""Tile:x"": ""Blue"" } }");
            // Only keys that give a column and row make tiles, so "Tile:x" adds no child and two
            // children remain.
            Assert.Equal(2, building.GetChildren().Length);
            layer.Frames();
            // Cell 0-0 starts at the building's own (100, 50), and cell 2-1 starts at (100 + 2 *
            // 20, 50 + 20) = (140, 70). The point (125, 55) falls in cell 1-0, which has no tile.
            Assert.Equal(Color.Red, layer.Pixel(105, 55));
            Assert.Equal(Color.Lime, layer.Pixel(145, 75));
            Assert.Equal(Color.Black, layer.Pixel(125, 55));
        }

        [Fact]
        public void ATiledMapTakesEachCellsImageFromTheTilesetHoldingItsIdAndReadsPathsAndNumbersAsWritten()
        {
            var layer = new TestLayer();
            var map = new TiledMap(XElement.Parse(@"<map width=""2"" height=""1"" tilewidth=""32"" tileheight=""32"">
                <tileset firstgid=""1"" name=""a""><tile id=""0""><image source=""Content/Red.png""/></tile></tileset>
                <tileset firstgid=""2"" name=""b""><tile id=""0""><image source=""Content/Blue.png""/></tile></tileset>
                <layer name=""ground""><data encoding=""csv"">1,2</data></layer></map>"), layer);
            // Gid 1 falls in tileset a and gid 2 in tileset b, whose firstgid is 2, so each cell
            // uses its set's tile 0. Pixel x 15 lies in the first 32-pixel cell and x 47 in the
            // second.
            map.CreateMapObjects(32, 32, 10, 10, 0);
            layer.Frames();
            Assert.Equal(Color.Red, layer.Pixel(15, 15));
            Assert.Equal(Color.Blue, layer.Pixel(47, 15));

            var culture = CultureInfo.CurrentCulture;
            // German culture writes decimals with a comma, so this checks that the tile reads
            // "1.5" and "10.25" the same under any current culture. The finally block puts the
            // culture back for other tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var tile = new Tile(XElement.Parse(@"<tile id=""0""><image source=""../Textures/Stone.png""/><object x=""1.5"" y=""2"" width=""10.25"" height=""4""/></tile>"));
                // The image path keeps its folders, now with backslashes, and loses its extension.
                Assert.Equal(@"..\Textures\Stone", tile.Source);
                Assert.Equal(1.5f, tile.TileCollisionDesc[0].X);
                Assert.Equal(10.25f, tile.TileCollisionDesc[0].Width);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // The tileset element sits under another root element and is still found, with its
            // name and its one tile.
            var wrapped = new Evlalin.Isometric.TiledMaps.TileSet(new MemoryStream(Encoding.UTF8.GetBytes(
                @"<doc><tileset name=""w""><tile id=""0""><image source=""Red.png""/></tile></tileset></doc>")));
            Assert.Equal("w", wrapped.Name);
            Assert.Single(wrapped.Tiles);
        }

        /// <summary>
        /// The gravity text is pasted straight into the world's Args, so it must be empty or
        /// consist of whole JSON properties.
        /// </summary>
        private static (TestLayer, IPhysicsWorld) World(string gravity)
        {
            var layer = new TestLayer();
            var world = layer.Create<IPhysicsWorld>(@"{ ""ObjectType"": ""Evlalin.Physics.FarseerWorld"", ""Args"": { " + gravity + " } }");
            return (layer, world);
        }

        /// <summary>
        /// Builds a named 32 by 32 GameObject with one ColliderComponent child and returns that
        /// component. The args text is pasted raw into the collider's Args.
        /// </summary>
        private static ColliderComponent Body(TestLayer layer, string name, int x, int y, string args = "")
        {
            var obj = layer.Create<IGameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"",
                ""Args"": { ""Name"": """ + name + @""", ""X"": """ + x + @""", ""Y"": """ + y + @""", ""Width"": ""32"", ""Height"": ""32"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Physics.Components.ColliderComponent"", ""Args"": { " + args + " } } ] }");
            return (ColliderComponent)obj.Components[0];
        }

        [Fact]
        public void AColliderMovesItsObjectByItsBody()
        {
            var (layer, world) = World("");
            var box = Body(layer, "box", 100, 100, @"""IgnoreGravity"": ""true""");
            // At velocity (2, 0) the box moves between 60 and 70 pixels over 15 frames, and with
            // gravity ignored its velocity reads back unchanged.
            box.SetVelocity(new Vector2(2, 0));
            layer.Frames(15);
            Assert.InRange(box.GameObject.X, 160, 170);
            Assert.Equal(new Vector2(2, 0), box.GetVelocity());
            // Stop comes before each push so the velocity measured afterwards comes only from that
            // push. An impulse of 0.25 at once and a force of 7.5 over one frame each leave a
            // speed near 1.
            box.Stop();
            // SetPosition carries the GameObject along once a frame runs.
            box.SetPosition(10, 20);
            layer.Frames();
            Assert.Equal((10, 20), (box.GameObject.X, box.GameObject.Y));
            box.SetPosition(new Vector2(30, 40));
            box.AddImpulse(new Vector2(0.25f, 0));
            Assert.InRange(box.GetVelocity().X, 0.9f, 1.1f);
            box.Stop();
            box.AddForce(new Vector2(7.5f, 0));
            layer.Frames();
            Assert.InRange(box.GetVelocity().X, 0.9f, 1.1f);

            // With PhysicsRunning off, the body no longer moves its object between frames.
            world.PhysicsRunning = false;
            var x = box.GameObject.X;
            layer.Frames(5);
            Assert.Equal(x, box.GameObject.X);
        }

        [Fact]
        public void ATurnedObjectsColliderIsTurnedOnceByItsBody()
        {
            var (layer, world) = World("");
            var obj = layer.Create<IGameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"",
                ""Args"": { ""Name"": ""plank"", ""X"": ""100"", ""Y"": ""100"", ""Width"": ""64"", ""Height"": ""16"", ""Rotation"": ""0.5"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Physics.Components.ColliderComponent"", ""Args"": { ""IgnoreGravity"": ""true"" } } ] }");
            // The body holds the 0.5 rotation while the shape's vertices start at 0 in both x and
            // y, so the turn is not built into the shape as well.
            var shape = (PolygonShape)TestLayer.Field(obj.Components[0], "_shape");
            Assert.Equal(0.5f, ((Body)TestLayer.Field(obj.Components[0], "_body")).Rotation);
            Assert.Equal(0f, shape.Vertices.Min(v => v.X), 4);
            Assert.Equal(0f, shape.Vertices.Min(v => v.Y), 4);
        }

        [Fact]
        public void GravityPullsABodyUntilItLandsOnAPlatform()
        {
            var (layer, world) = World(@"""YGravity"": ""10""");
            Assert.Equal(10f, world.PhysicsWorld.Gravity.Y);
            var box = Body(layer, "box", 100, 100);
            // The platform is static, so only the box falls.
            Body(layer, "platform", 90, 200, @"""IsStatic"": ""true""");
            layer.Frames(5);
            Assert.True(box.GameObject.Y > 100);
            Assert.False(box.Grounded);
            layer.Frames(60);
            Assert.True(box.Grounded);
            // Once landed, the 32-pixel box rests on the platform top at 200, giving 200 - 32 =
            // 168, and its vertical speed stays the same from then on.
            Assert.Equal(168, box.GameObject.Y);
            var speed = box.GetVelocity().Y;
            layer.Frames(5);
            Assert.Equal(speed, box.GetVelocity().Y);
        }

        [Fact]
        public void ATriggerAreaReportsOnlyItsTrackedObjectComingAndGoing()
        {
            var (layer, world) = World("");
            // Hero and other start at the same place with the same speed, so only the tracked name
            // decides which crossing gets reported.
            var hero = Body(layer, "hero", 0, 100, @"""IgnoreGravity"": ""true""");
            var other = Body(layer, "other", 0, 100, @"""IgnoreGravity"": ""true""");
            layer.Create<IGameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"", ""Args"": { ""Name"": ""door"", ""X"": ""100"", ""Y"": ""100"", ""Width"": ""32"", ""Height"": ""32"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Physics.Components.TriggerAreaComponent"", ""Args"": { ""Name"": ""FrontDoor"", ""TrackingObjName"": ""hero"" } } ] }");
            hero.SetVelocity(new Vector2(4, 0));
            other.SetVelocity(new Vector2(4, 0));
            layer.Frames(30);
            // Only messages whose title contains "Trigger Area" are kept. Each must come from the
            // area's Name and carry the tracked object's name.
            var reports = layer.Messages.Where(m => m.Title.Contains("Trigger Area")).ToList();
            Assert.Equal(new[] { "Entered Trigger Area", "Exit Trigger Area" }, reports.Select(m => m.Title));
            Assert.All(reports, m => Assert.Equal("FrontDoor", m.From));
            Assert.All(reports, m => Assert.Equal("hero", m.Args["Name"]));

            // Assert.Throws needs exactly System.Exception here: a trigger that tracks a name no
            // object has fails while it is being created.
            Assert.Throws<System.Exception>(() => layer.Create<IGameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"", ""Args"": { },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Physics.Components.TriggerAreaComponent"", ""Args"": { ""TrackingObjName"": ""nobody"" } } ] }"));
        }
    }
}
