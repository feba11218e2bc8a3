/*
 * Sets up an 800x480 window, loads textures, sounds, a font and two JSON text files into a shared
 * BPSOptions bag, and hands that bag to a BPSController. After loading, the controller handles
 * each frame's update and draw; the game itself only checks the exit keys and wraps drawing in one
 * sprite batch. The options object must exist before LoadContent runs, and the controller is built
 * only once loading finishes, so Update and Draw depend on LoadContent having completed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using BrotherhoodOfThePolishedStone.Controller;

namespace BrotherhoodOfThePolishedStone
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private BPSController _controller;
        private BPSOptions _options;

        private int _screenWidth;
        private int _screenHeight;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
                
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // Reads the desktop display size; the window itself is fixed at 800x480 just below.
            _screenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            _screenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;

            graphics.PreferredBackBufferHeight = 480;
            graphics.PreferredBackBufferWidth = 800;
            graphics.ApplyChanges();

            IsMouseVisible = true;

            // Built before base.Initialize, which calls LoadContent, because LoadContent fills
            // these collections.
            _options = new BPSOptions()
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

            // Each texture's position in the list comes from the order of these Add calls, so
            // inserting or reordering one shifts every later index; the sound effects below follow
            // the same rule.
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Slide01"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\01"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\02"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\03"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\04"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\05"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\join"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\leave"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Opening\\talking"));

            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\138113__snakebarney__small-crowd-applause-2"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Opening"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("Music\\241143__jmbphilmes__walla-medium-sized-church2"));

            _options.SpriteFonts.Add("Font1", Content.Load<SpriteFont>("Fonts\\Font1"));

            // These relative paths resolve against the process working directory, and a missing
            // file throws and stops loading.
            _options.GameObjects = System.IO.File.ReadAllText("GameObjects.json");
            _options.GameObjectConfigs = System.IO.File.ReadAllText("GameObjectConfigs.json");

            _controller = new BPSController(_options);
        }
        protected override void UnloadContent()
        {

        }

        protected override void Update(GameTime gameTime)
        {
            // Either the first gamepad's Back button or Escape closes the game, and this check
            // runs before the controller updates.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back ==
                    ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                this.Exit();

            _controller.Update(gameTime);

            base.Update(gameTime);
        }
        
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // FrontToBack sorting draws sprites by ascending layer depth, so the depth the
            // controller passes decides overlap, not the order of its draw calls.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, null, null, null, null, null);
            
            // The controller draws inside this Begin/End pair, so calling Begin again on the same
            // batch there would throw.
            _controller.Draw(gameTime, spriteBatch);
            
            spriteBatch.End();
            
            base.Draw(gameTime);
        }
    }
}
