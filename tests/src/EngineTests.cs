/*
 * Covers the engine through a TestLayer: the object factory's pooling and lookups, messages passed
 * through an object tree, and fitting the 800 by 480 native surface into windows. It also covers
 * mouse and touch input, textures, fonts, sounds, drawing and saving. Tests create objects from
 * JSON configs or through the factory, and step frames where deferred work or drawing has to
 * happen. Private fields are read where a result is not public. Pebble is a minimal recyclable
 * GameObject for the pool test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main;
using Evlalin.Main.Audio;
using Evlalin.Main.GraphicsObjects;
using Evlalin.Main.RenderComponents;
using Evlalin.Main.SaveGame;
using Evlalin.Main.SaveGame.Components;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Evlalin.Tests
{
    /// <summary>
    /// Because of Recyclable, a destroyed Pebble is handed back by the factory for the next Pebble
    /// once a frame has passed.
    /// </summary>
    [Recyclable]
    public class Pebble : GameObject
    {
        public Pebble(IEvlalinLayer layer) : base(layer) { }
    }

    public class EngineTests
    {
        [Fact]
        public void TheFactoryHandsOutDestroyedRecyclableObjectsAgainDropsOthersAndFindsWhatItMade()
        {
            var layer = new TestLayer();
            var pebble = layer.Factory.CreateObject<Pebble>(new Dictionary<string, object>() { { "Name", "first" } });
            var destroyed = false;
            pebble.OnDestroy += () => destroyed = true;
            // Destroy fires OnDestroy at once, and the frame below lets the factory take the
            // object back.
            pebble.Destroy();
            Assert.True(destroyed);
            layer.Frames();
            // The same instance comes back with the new args, so it is now found under the name
            // again and the pool size stays at one.
            Assert.Same(pebble, layer.Factory.CreateObject<Pebble>(new Dictionary<string, object>() { { "Name", "again" } }));
            Assert.Equal(1, layer.Factory.GetPoolSize<Pebble>());
            Assert.Same(pebble, layer.Factory.FindGameObjectByName("again"));
            Assert.Equal(new IGameObject[] { pebble }, layer.Factory.FindGameObjectsByType<Pebble>());

            var crate = layer.Create<GameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"", ""Args"": { ""Name"": ""crate"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Main.RenderComponents.SpriteTextureCollection"", ""Args"": { ""Texture:a"": ""Red"" } } ] }");
            // Components made as config children are found through the factory by interface type.
            Assert.Equal(crate.Components, layer.Factory.FindComponentsOfType<IRenderComponent>());
            crate.Destroy();
            // The destroyed crate waits in the pool until the next frame. It is then dropped and
            // can no longer be found by name, unlike the recyclable Pebble.
            Assert.Equal(1, layer.Factory.GetPoolSize<GameObject>());
            layer.Frames();
            Assert.Equal(0, layer.Factory.GetPoolSize<GameObject>());
            Assert.Null(layer.Factory.FindGameObjectByName("crate"));
        }

        private class Listener : GameObject
        {
            /// <summary>
            /// Records each message title the object is sent, to show who heard a broadcast.
            /// </summary>
            public List<string> Heard = new List<string>();
            public Listener(IEvlalinLayer layer) : base(layer) { }
            public override void Message(MessageArgs msgArgs) { Heard.Add(msgArgs.Title); }
        }

        [Fact]
        public void TellFamilyReachesTheSendersWholeTreeAndADisabledObjectDropsItWhileItsChildrenHearIt()
        {
            var layer = new TestLayer();
            Listener Make(string name) => (Listener)layer.Factory.CreateObject<Listener>(new Dictionary<string, object>() { { "Name", name } });
            var root = Make("root");
            var left = Make("left");
            var right = Make("right");
            var leaf = Make("leaf");
            var stranger = Make("stranger");
            root.AddChild(left);
            root.AddChild(right);
            right.AddChild(leaf);
            // Disabling right while leaf stays enabled shows that a disabled object drops the
            // message even though its child still hears it.
            right.Enabled = false;
            leaf.Enabled = true;

            // Sent from the leaf to All, the message climbs to the root and goes down every
            // branch. Stranger is not linked into the tree and hears nothing.
            leaf.TellFamily("leaf", "All", "Hello", null);

            Assert.Equal(new[] { "Hello" }, root.Heard);
            Assert.Equal(new[] { "Hello" }, left.Heard);
            Assert.Empty(right.Heard);
            Assert.Equal(new[] { "Hello" }, leaf.Heard);
            Assert.Empty(stranger.Heard);
        }

        [Fact]
        public void TheNativeSurfaceIsFittedAndCentredInAnyWindow()
        {
            var layer = new TestLayer();
            // Native 800 by 480 fits 1280 by 720 at min(1280/800, 720/480) = min(1.6, 1.5) = 1.5.
            // That gives 1200 by 720 and a horizontal offset of (1280 - 1200) / 2 = 40.
            layer.FitTo(1280, 720);
            Assert.Equal(1.5f, layer.Scale);
            Assert.Equal(40, layer.HorizontalOffset);
            Assert.Equal(0, layer.VerticalOffset);
            // Native (10, 20) maps to (40 + 10 * 1.5, 0 + 20 * 1.5) = (55, 30), and a 100 by 50
            // size scales to 150 by 75.
            Assert.Equal(Tuple.Create(55, 30), layer.ConvertNativeToScreen(10, 20));
            Assert.Equal(new Vector2(55, 30), layer.ConvertNativeToScreen(new Vector2(10, 20)));
            Assert.Equal(new Rectangle(55, 30, 150, 75), layer.ConvertNativeToScreen(new Rectangle(10, 20, 100, 50)));
            Assert.Equal(new Rectangle(55, 30, 150, 75), layer.ConvertNativeToScreen(10, 20, 100, 50));
            var rec = new Rectangle();
            layer.UpdateScreenRec(10, 20, 100, 50, ref rec);
            Assert.Equal(new Rectangle(55, 30, 150, 75), rec);

            // At 800 by 600 the width limits the scale to 1, leaving (600 - 480) / 2 = 60 above
            // and below. 1600 by 960 is exactly twice the native size, so there is no offset.
            layer.FitTo(800, 600);
            Assert.Equal(1f, layer.Scale);
            Assert.Equal(0, layer.HorizontalOffset);
            Assert.Equal(60, layer.VerticalOffset);
            layer.FitTo(1600, 960);
            Assert.Equal(2f, layer.Scale);
            Assert.Equal(0, layer.HorizontalOffset + layer.VerticalOffset);
        }

        [Fact]
        public void ToggleFullScreenSwitchesTheBackBufferAndResizesEveryRunningObject()
        {
            var layer = new TestLayer();
            var background = layer.Create<ScaledBackgroundImage>(@"{ ""ObjectType"": ""Evlalin.Main.GraphicsObjects.ScaledBackgroundImage"", ""Args"": { ""Texture"": ""Blue"" } }");
            var display = Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            // The finally toggles back so the device is windowed again even if an assertion fails,
            // which the checks after it rely on.
            try
            {
                layer.ToggleFullScreen();
                Assert.Equal(display.Width, layer.Device.PresentationParameters.BackBufferWidth);
                Assert.Equal(display.Width, layer.ActualWidth);
                var scale = Math.Min(display.Width / 800f, display.Height / 480f);
                // The background's draw rectangle is the native surface scaled by the same fit and
                // placed at the layer's offsets.
                Assert.Equal(new Rectangle(layer.HorizontalOffset, layer.VerticalOffset, (int)(800 * scale), (int)(480 * scale)), TestLayer.Field(background, "_drawRec"));
            }
            finally
            {
                layer.ToggleFullScreen();
            }
            Assert.Equal(800, layer.Device.PresentationParameters.BackBufferWidth);
            Assert.Equal(new Rectangle(0, 0, 800, 480), TestLayer.Field(background, "_drawRec"));
        }

        [Fact]
        public void AHeldMouseButtonReachesOnClickWithThePreviousClick()
        {
            var layer = new TestLayer();
            layer.FitTo(1280, 720);
            // Holding at screen (100, 90) for three frames gives three clicks, each linked to the
            // one before.
            layer.Click(100, 90, 3);
            Assert.Equal(3, layer.Clicks.Count);
            var last = layer.Clicks.Last();
            Assert.Equal(new Vector2(100, 90), last.Location);
            // With scale 1.5 and horizontal offset 40, screen (100, 90) maps to ((100 - 40) / 1.5,
            // 90 / 1.5) = (40, 60).
            Assert.Equal(new Vector2(40, 60), last.NativeLocation);
            Assert.Equal(TouchLocationState.Pressed, last.TouchState);
            Assert.Same(layer.Clicks[1], last.Previous);
        }

        [Fact]
        public void ATouchMapsBackToTheNativeSurface()
        {
            var layer = new TestLayer();
            layer.FitTo(800, 600);
            // At 800 by 600 the scale is 1 and the vertical offset 60, so touch (200, 160) maps to
            // (200, 100). At 1600 by 960 it is halved to (100, 80).
            var click = ClickArgs.Parse(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(200, 160)), layer);
            Assert.Equal(new Vector2(200, 100), click.NativeLocation);
            layer.FitTo(1600, 960);
            Assert.Equal(new Vector2(100, 80), ClickArgs.Parse(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(200, 160)), layer).NativeLocation);
        }

        [Fact]
        public void TexturesAndFontsAreFoundByNameAndAColourNameMakesItsTextureOnce()
        {
            var layer = new TestLayer();
            Assert.Equal("Textures\\house1", layer.GetTexture("Textures\\house1").Name);
            // A colour name with no texture of that name gives a 1 by 1 texture of that colour. It
            // is made once and returned again on later calls.
            var red = layer.GetTexture("Red");
            var data = new Color[1];
            red.GetData(data);
            Assert.Equal(Color.Red, data[0]);
            Assert.Equal(1, red.Width);
            Assert.Same(red, layer.GetTexture("Red"));
            // Unknown names and null give null rather than throwing.
            Assert.Null(layer.GetTexture("NoSuchThing"));
            Assert.Null(layer.GetTexture(null));
            Assert.NotNull(layer.GetFont("Font1"));
            Assert.Null(layer.GetFont("Font9"));
        }

        [Fact]
        public void TheSoundBankPlaysLoopsAndStopsMusicAndMakesLastingSoundsAtItsVolumes()
        {
            var layer = new TestLayer();
            var bank = layer.SoundBank;
            bank.MusicVolume = 0.4f;
            bank.SfxVolume = 0.5f;
            bank.PlaySound("SFX\\Opening");
            bank.PlayMusic("Music\\241143__jmbphilmes__walla-medium-sized-church2", 0.5f);
            var music = (SoundEffectInstance)TestLayer.Field(bank, "_bgMusic");
            Assert.True(music.IsLooped);
            // Music volume is the bank's MusicVolume times the track's own: 0.4 * 0.5 = 0.2. The
            // third argument compares to three decimal places.
            Assert.Equal(0.2f, music.Volume, 3);
            Assert.True(bank.IsMusicPlaying());
            Assert.Equal("Music\\241143__jmbphilmes__walla-medium-sized-church2", bank.CurrentMusicTrack());
            bank.StopMusic();
            Assert.False(bank.IsMusicPlaying());
            Assert.Null(bank.CurrentMusicTrack());

            // Volumes are clamped to the range 0 to 1.
            bank.MusicVolume = 3;
            bank.SfxVolume = -1;
            Assert.Equal(1f, bank.MusicVolume);
            Assert.Equal(0f, bank.SfxVolume);

            bank.SfxVolume = 0.5f;
            var lasting = bank.CreateLastingSound("SFX\\Opening", false);
            var instance = (SoundEffectInstance)TestLayer.Field(lasting, "_instance");
            // A lasting sound starts at the SFX volume, and its own Volume is multiplied by it:
            // 0.8 * 0.5 = 0.4.
            Assert.Equal(0.5f, instance.Volume, 3);
            Assert.False(lasting.IsLooped);
            lasting.Volume = 0.8f;
            Assert.Equal(0.4f, instance.Volume, 3);
            // Pitch is clamped to at most 1.
            lasting.Pitch = 2;
            Assert.Equal(1f, lasting.Pitch);
            lasting.Play();
            Assert.True(lasting.IsPlaying);
            lasting.Pause();
            Assert.True(lasting.IsPaused);
            lasting.Stop();
            Assert.True(lasting.IsStopped);
            // An unknown sound name gives null.
            Assert.Null(bank.CreateLastingSound("NoSuchSound"));
        }

        [Fact]
        public void BackgroundsAndSpritesDrawTheirTextures()
        {
            var layer = new TestLayer();
            // Texture:Lime holds message args with Title Go: the background starts Blue and
            // switches to Lime when a Go message arrives.
            layer.Create<ChangingScaledBackgroundImage>(@"{ ""ObjectType"": ""Evlalin.Main.GraphicsObjects.ChangingScaledBackgroundImage"",
                ""Args"": { ""Texture"": ""Blue"", ""Texture:Lime"": ""{ \""Title\"": \""Go\"" }"" } }");
            layer.Create<GameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GraphicsObjects.TexturedGameObject"",
                ""Args"": { ""Texture"": ""Red"", ""X"": ""100"", ""Y"": ""100"", ""Width"": ""50"", ""Height"": ""50"", ""ZLayer"": ""0.5"" } }");
            // The sprite shows the first texture listed, stop, until go is played.
            var sprite = layer.Create<GameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"",
                ""Args"": { ""X"": ""300"", ""Y"": ""100"", ""Width"": ""20"", ""Height"": ""20"", ""ZLayer"": ""0.5"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Main.RenderComponents.SpriteTextureCollection"", ""Args"": { ""Texture:stop"": ""Red"", ""Texture:go"": ""Yellow"" } } ] }");
            layer.Frames();
            // Pixels are read in native coordinates. The background fills the whole 800 by 480
            // surface, the red square covers 100 to 150 and the sprite 300 to 320. Point (90, 90)
            // lies outside the square.
            Assert.Equal(Color.Blue, layer.Pixel(5, 5));
            Assert.Equal(Color.Blue, layer.Pixel(795, 475));
            Assert.Equal(Color.Red, layer.Pixel(120, 120));
            Assert.Equal(Color.Blue, layer.Pixel(90, 90));
            Assert.Equal(Color.Red, layer.Pixel(310, 110));

            // Broadcasting Go switches the background, while the sprite's animation is switched by
            // calling Play directly.
            layer.Disbatch("Test", "All", "Go", null);
            ((IAnimatedSprite)sprite.Components[0]).Play("go");
            layer.Frames();
            Assert.Equal(Color.Lime, layer.Pixel(5, 5));
            Assert.Equal(Color.Yellow, layer.Pixel(310, 110));
        }

        [Fact]
        public void PositionsAndValuesRoundTripAsJsonUnderTheSaveablesName()
        {
            var layer = new TestLayer();
            var crate = layer.Create<GameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"", ""Args"": { ""Name"": ""crate"", ""X"": ""10"", ""Y"": ""20"", ""ZLayer"": ""0.3"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Main.SaveGame.Components.PositionSaverComponent"", ""Args"": { } } ] }");
            var saver = (ISaveable)crate.Components.Single();
            // A PositionSaverComponent is named after its object: the object's name followed by
            // _PositionSaverComponent.
            Assert.Equal("crate_PositionSaverComponent", saver.Name);
            var saved = saver.Save();
            crate.X = 99;
            crate.Y = 98;
            crate.Z = 0.9f;
            // Loading the saved state restores X, Y and Z after they were changed.
            saver.Load(saved);
            Assert.Equal((10, 20, 0.3f), (crate.X, crate.Y, crate.Z));

            var score = (WrappedSave<List<int>>)layer.Factory.CreateObject<WrappedSave<List<int>>>(new Dictionary<string, object>() { { "Name", "scores" } });
            score.Value = new List<int>() { 3, 1 };
            // A second WrappedSave with the same name loads the first one's saved JSON, so the
            // list round-trips. Its save name is its own Name.
            var copy = (WrappedSave<List<int>>)layer.Factory.CreateObject<WrappedSave<List<int>>>(new Dictionary<string, object>() { { "Name", "scores" } });
            copy.Load(score.Save());
            Assert.Equal(new[] { 3, 1 }, copy.Value);
            Assert.Equal("scores", ((ISaveable)copy).Name);
            // When its object has no Name, reading the saver's name throws.
            Assert.Throws<Exception>(() => ((ISaveable)layer.Create<GameObject>(@"{ ""ObjectType"": ""Evlalin.Main.GameObject"", ""Args"": { },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Main.SaveGame.Components.PositionSaverComponent"", ""Args"": { } } ] }").Components[0]).Name);
        }
    }
}
