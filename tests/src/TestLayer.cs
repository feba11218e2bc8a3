using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evlalin.Dialog;
using Evlalin.Isometric;
using Evlalin.Main;
using Evlalin.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Tests
{
    /// <summary>
    /// A layer joined as the games join theirs: the engine's, dialog, isometric and physics types
    /// in its factory, textures, sounds and a font from the games' built content, and frames
    /// driven with game time that advances a fixed step and drawn to an 800x480 back buffer.
    /// </summary>
    public class TestLayer : EvlalinLayer
    {
        private class HostGame : Game
        {
            public GraphicsDeviceManager Graphics;

            public HostGame()
            {
                Graphics = new GraphicsDeviceManager(this) { PreferredBackBufferWidth = 800, PreferredBackBufferHeight = 480 };
                Content.RootDirectory = "Content";
            }
        }

        // Each layer has a game of its own: a new game's graphics context becomes the current one.
        private HostGame _host;
        private SpriteBatch _batch;

        public TimeSpan Time { get; private set; } = TimeSpan.FromSeconds(1);
        public List<MessageArgs> Messages { get; } = new List<MessageArgs>();
        public List<ClickArgs> Clicks { get; } = new List<ClickArgs>();
        public GraphicsDevice Device { get { return _host.GraphicsDevice; } }

        public TestLayer()
        {
            _host = GameRunner.Initialize(".", () => new HostGame());
            _batch = new SpriteBatch(_host.GraphicsDevice);
            var content = _host.Content;
            _options = new EvlalinOptions()
            {
                Textures = new List<Texture2D>() { content.Load<Texture2D>("Textures\\house1"), content.Load<Texture2D>("Textures\\Slide01") },
                SoundEffects = new List<SoundEffect>() { content.Load<SoundEffect>("SFX\\Opening"), content.Load<SoundEffect>("Music\\241143__jmbphilmes__walla-medium-sized-church2") },
                SpriteFonts = new Dictionary<string, SpriteFont>() { { "Font1", content.Load<SpriteFont>("Fonts\\Font1") } },
                GraphicsDevice = _host.GraphicsDevice,
                GraphicsDeviceManager = _host.Graphics,
                WindowWidth = 800,
                WindowHeight = 480
            };
            CalculateViewPort(800, 480);
            Factory = new GameObjectFactory(this);
            Factory.RegisterTypes<GameObject>();
            Factory.RegisterTypes<IDialogManager>();
            Factory.RegisterTypes<IIsoTile>();
            Factory.RegisterTypes<IPhysicsWorld>();
            Factory.RegisterTypes<TestLayer>();
            SoundBank = new Evlalin.Main.Audio.SoundBank(_options.SoundEffects);
            OnMessage += Messages.Add;
            OnClick += Clicks.Add;
        }

        public void FitTo(int width, int height)
        {
            CalculateViewPort(width, height);
        }

        /// <summary>
        /// Builds an object from a config written as the data files write one.
        /// </summary>
        public T Create<T>(string configJson)
        {
            LoadGameObjectConfigs("{ \"Test\": " + configJson + " }");
            return (T)GetObjectByConfigName("Test");
        }

        public void Frames(int count = 1, int stepMs = 50)
        {
            for (int i = 0; i < count; i++)
            {
                Time += TimeSpan.FromMilliseconds(stepMs);
                var gameTime = new GameTime(Time, TimeSpan.FromMilliseconds(stepMs));
                GameRunner.PumpEvents(_host);
                Update(gameTime);
                Device.Clear(Color.Black);
                _batch.Begin(SpriteSortMode.FrontToBack);
                Draw(gameTime, _batch);
                _batch.End();
            }
        }

        /// <summary>
        /// The colour drawn at a point of the back buffer in the last frame.
        /// </summary>
        public Color Pixel(int x, int y)
        {
            var data = new Color[1];
            Device.GetBackBufferData(new Rectangle(x, y, 1, 1), data, 0, 1);
            return data[0];
        }

        public Rectangle WindowBounds { get { return _host.Window.ClientBounds; } }

        /// <summary>
        /// Presses the left mouse button at a point of the window through the display server for a
        /// few frames, then lets it go.
        /// </summary>
        public void Click(int x, int y, int heldFrames = 2)
        {
            GameRunner.Xdotool(string.Format("mousemove {0} {1} mousedown 1", WindowBounds.X + x, WindowBounds.Y + y));
            try
            {
                Frames(heldFrames);
            }
            finally
            {
                GameRunner.Xdotool("mouseup 1");
            }
            Frames(2);
        }

        public static object Field(object obj, string name)
        {
            for (var type = obj.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(obj);
            }
            throw new MissingFieldException(name);
        }
    }
}
