/*
 * Checks the Configurable helpers that read settings from a string-keyed argument dictionary, and
 * how JSON configs become game objects or fail. The ref overloads return whether the key was
 * present and leave the variable untouched when it is missing. The nullable overloads return null
 * for a missing or unusable value. The second test builds objects through TestLayer from args that
 * are all strings, and checks that loading errors keep their cause.
 */
using System;
using System.Collections.Generic;
using Evlalin.Main;
using Evlalin.Main.Menus;
using Microsoft.Xna.Framework;
using Xunit;

namespace Evlalin.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void TheConfigHelpersReadTypedValuesAndStringsAndLeaveMissingKeysAlone()
        {
            var args = new Dictionary<string, object>()
            {
                { "Int", 7 }, { "IntText", "8" }, { "Bad", "eight" }, { "Long", 9L },
                { "Float", 1.5f }, { "FloatText", "2.5" }, { "Double", 3.5 }, { "Bool", "true" },
                { "Json", "{ \"Title\": \"Hi\" }" }, { "List", "[\"a\", \"b\"]" }, { "Align", "Right" }, { "Color", "Red" }
            };
            int i = 1;
            Assert.True(Configurable.InitInt(args, "Int", ref i));
            Assert.Equal(7, i);
            // A numeric string is parsed, so "8" reads the same as a boxed int.
            Configurable.InitInt(args, "IntText", ref i);
            Assert.Equal(8, i);
            // A missing key returns false and keeps the previous 8.
            Assert.False(Configurable.InitInt(args, "Missing", ref i));
            Assert.Equal(8, i);
            // A boxed long is not taken as an int, so the call returns false.
            Assert.False(Configurable.InitInt(args, "Long", ref i));
            // An unparsable string still counts as present: the ref overload returns true and
            // writes 0, while the nullable overload below gives null for the same key.
            Assert.True(Configurable.InitInt(args, "Bad", ref i));
            Assert.Equal(0, i);
            Assert.Null(Configurable.InitInt(args, "Bad"));
            Assert.Equal(8, Configurable.InitInt(args, "IntText"));

            float f = 0;
            Configurable.InitFloat(args, "Float", ref f);
            Assert.Equal(1.5f, f);
            Assert.Equal(2.5f, Configurable.InitFloat(args, "FloatText"));
            // A boxed int is not read as a float, so this gives null even though the value is
            // numeric.
            Assert.Null(Configurable.InitFloat(args, "Int"));
            double d = 0;
            Configurable.InitDouble(args, "Double", ref d);
            Assert.Equal(3.5, d);
            bool b = false;
            Configurable.InitBool(args, "Bool", ref b);
            Assert.True(b);

            // A JSON string is deserialized into the requested type. A missing object gives null,
            // but a missing array gives an empty array.
            Assert.Equal("Hi", Configurable.InitObject<MessageArgs>(args, "Json").Title);
            Assert.Null(Configurable.InitObject<MessageArgs>(args, "Missing"));
            Assert.Equal(new[] { "a", "b" }, Configurable.InitArray<string>("List", args));
            Assert.Empty(Configurable.InitArray<string>("Missing", args));
            // A value that is not a string gives null.
            Assert.Null(Configurable.InitString("Int", args));
            Assert.Equal(MenuHorAlignment.Right, Configurable.InitEnum<MenuHorAlignment>(args, "Align"));
            Assert.Null(Configurable.InitEnum<MenuHorAlignment>(args, "Missing"));
            // A name that is not a member of the enum throws ArgumentException. Only a missing key
            // gives null.
            Assert.Throws<ArgumentException>(() => Configurable.InitEnum<MenuHorAlignment>(args, "Bad"));
            var color = Color.White;
            Configurable.InitColor(args, "Color", ref color);
            Assert.Equal(Color.Red, color);
            // An unknown colour name leaves the colour as it was, here still Red.
            Configurable.InitColor(args, "Bad", ref color);
            Assert.Equal(Color.Red, color);
        }

        [Fact]
        public void ObjectsTakeTheirCommonArgsAndBadConfigsFailWithTheirCause()
        {
            var layer = new TestLayer();
            // The string args are parsed to their types: X and Y to ints, ZLayer and Rotation to
            // floats, Visible to a bool. Enabled is not given and stays true.
            var obj = layer.Create<GameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"",
                ""Args"": { ""Name"": ""thing"", ""X"": ""5"", ""Y"": ""6"", ""ZLayer"": ""0.25"", ""Rotation"": ""1.5"", ""Visible"": ""false"" } }");
            Assert.Equal(("thing", 5, 6, 0.25f, 1.5f, false, true), (obj.Name, obj.X, obj.Y, obj.Z, obj.Rotation, obj.Visible, obj.Enabled));

            // An unparsable number throws FormatException instead of falling back to a default.
            Assert.Throws<FormatException>(() => layer.Create<GameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"", ""Args"": { ""ZLayer"": ""deep"" } }"));
            // Assert.Throws needs the exact type, so these failures throw plain Exception, not a
            // subclass. A component type cannot be created on its own through Create either.
            Assert.Throws<Exception>(() => layer.Create<GameObject>(@"{ ""ObjectType"": ""No.Such.Type"", ""Args"": { } }"));
            Assert.Throws<Exception>(() => layer.Create<object>(@"{ ""ObjectType"": ""Evlalin.Main.RenderComponents.SpriteTextureCollection"", ""Args"": { } }"));
            // Loading wraps the failure. The message names the section being parsed, GameObjects
            // here and GameObjectConfigs below for malformed JSON, and the cause is kept as
            // InnerException.
            var error = Assert.Throws<Exception>(() => layer.LoadGameObjects("[ { \"ObjectType\": \"No.Such.Type\" } ]"));
            Assert.Equal("Failed to parse 'GameObjects'", error.Message);
            Assert.NotNull(error.InnerException);
            Assert.Equal("Failed to parse 'GameObjectConfigs'", Assert.Throws<Exception>(() => layer.LoadGameObjectConfigs("{ nope")).Message);
            // An unknown config name gives null rather than throwing.
            Assert.Null(layer.GetObjectByConfigName("Missing"));
        }
    }
}
