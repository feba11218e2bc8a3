using System.Collections.Generic;
using System.IO;
using Evlalin.Main;
using GoodMorningHowDoYouFeel.Controller;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GoodMorningHowDoYouFeel.Windows
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Game
    {
        private EvlalinOptions _options;
        private GMHDYFController _controller;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            graphics.PreferredBackBufferHeight = 480;
            graphics.PreferredBackBufferWidth = 800;
            graphics.ApplyChanges();

            IsMouseVisible = true;

            // The controller adds colour-name textures to the texture list, so it is created
            // empty rather than left null.
            _options = new EvlalinOptions()
            {
                Textures = new List<Texture2D>(),
                SoundEffects = new List<SoundEffect>(),
                SpriteFonts = new Dictionary<string, SpriteFont>(),
                GraphicsDevice = GraphicsDevice
            };

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // These sizes must match the back buffer set in Initialize.
            _options.WindowHeight = 480;
            _options.WindowWidth = 800;
            _options.Fullscreen = false;
            _options.GraphicsDevice = GraphicsDevice;
            _options.GraphicsDeviceManager = graphics;

            // The controller plays the music by this exact asset name.
            _options.SoundEffects.Add(Content.Load<SoundEffect>("music\\273149__sound-artist__spaceship-atmosphere-04_BY"));
            _options.SpriteFonts.Add("Font1", Content.Load<SpriteFont>("Fonts\\Font1"));

            // Read from the working directory, so the game starts from the folder that holds them.
            _options.GameObjects = File.ReadAllText("GameObjects.json");
            _options.GameObjectConfigs = File.ReadAllText("GameObjectConfigs.json");

            _controller = new GMHDYFController(_options);
        }

        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                Exit();

            _controller.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin(SpriteSortMode.FrontToBack);

            _controller.Draw(gameTime, spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
