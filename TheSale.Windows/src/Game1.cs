/*
 * Hosts the game on the MonoGame loop: it fixes an 800 by 480 windowed back buffer, loads every
 * sound, texture and font into one TheSaleOptions bag, reads two JSON files, and hands the bag to
 * TheSaleManager, which then receives each Update and Draw call. Initialize must build _options
 * before base.Initialize runs, because that call triggers LoadContent, which fills the bag and
 * creates _manager. Update and Draw dereference _manager, so they rely on LoadContent having
 * finished.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TheSale.Manager;

namespace TheSale.Windows
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// Shared asset and settings bag: created in Initialize, filled in LoadContent, then passed
        /// whole to the manager.
        /// </summary>
        private TheSaleOptions _options;
        /// <summary>
        /// Owns game logic and rendering; null until the end of LoadContent.
        /// </summary>
        private TheSaleManager _manager;

        /// <summary>
        /// Created in the constructor, before Run, so the Game can find it when the device is set
        /// up.
        /// </summary>
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Desktop resolution as read in Initialize; the window size is set separately below.
        /// </summary>
        private int _screenWidth;
        private int _screenHeight;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // Root that every relative Content.Load path in LoadContent is resolved against.
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            _screenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            _screenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;

            // ApplyChanges makes the 800 by 480 size take effect immediately instead of waiting
            // for a later device reset.
            graphics.PreferredBackBufferHeight = 480;
            graphics.PreferredBackBufferWidth = 800;
            graphics.ApplyChanges();

            IsMouseVisible = true;

            // The collections start empty here so LoadContent can Add to them without null checks.
            _options = new TheSaleOptions()
            {
                Textures = new List<Texture2D>(),
                SoundEffects = new List<SoundEffect>(),
                SpriteFonts = new Dictionary<string, SpriteFont>(),
                GraphicsDevice = GraphicsDevice
            };

            // This call runs LoadContent, so _options has to be assigned before this line.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Repeats the back buffer size set in Initialize for the manager's use; the two places
            // must be changed together.
            _options.WindowHeight = 480;
            _options.WindowWidth = 800;
            _options.Fullscreen = false;
            _options.GraphicsDevice = GraphicsDevice;
            _options.GraphicsDeviceManager = graphics;
            // Sounds go into a list with no names, so a reader can tell entries apart only by
            // index; inserting or reordering one shifts the index of every entry after it. Paths
            // are relative to the Content root and use backslash separators.
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\31548_Close_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\117614_Close_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\237791_CloseHard_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\237791_CloseHard_02_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\266682_Close_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\344360_Open_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\344360_Open_02_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Door\\386445_Open_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\243033_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\372917_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\372917_02_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\372917_03_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\372917_04_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\383761_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\383761_02_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\383761_03_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\388395_01_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\Knock\\388395_02_C0"));
            _options.SoundEffects.Add(Content.Load<SoundEffect>("SFX\\209578__sampleuser__cash-register-purchase_CC0"));
            // The last sound entry is a music track, loaded as a SoundEffect like the rest of the
            // list.
            _options.SoundEffects.Add(Content.Load<SoundEffect>("Muisc\\PurplePlanet_UpYourStreet"));

            // Textures follow the same index-based rule: salesman frames, then houses, logo and
            // title, road tiles, then people. Adding a texture anywhere but the end shifts every
            // later index.
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\B_Sprite1"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\B_Sprite2"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\B_Sprite3"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\B_Sprite4"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\Sprite1"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\Sprite2"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\Sprite3"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\Sprite4"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\LS_Sprite1"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\LS_Sprite2"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\LS_Sprite3"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\LS_Sprite4"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\RS_Sprite1"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\RS_Sprite2"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\RS_Sprite3"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\SalesMan\\RS_Sprite4"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\house1"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\house2"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\house3"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\DALVIVAN_Logo"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Title"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-B"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-BL"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-BR"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-IBL"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-IBR"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-Inside"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-Inside2"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-ITL"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-ITR"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-L"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-R"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-T"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-TL"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\TileSets\\Road-TR"));

            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Characters\\person1"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Characters\\person2"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Characters\\person3"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Characters\\person4"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Characters\\person5"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Characters\\person6"));
            _options.Textures.Add(Content.Load<Texture2D>("Textures\\Characters\\person7"));

            // Fonts, unlike the two lists, are looked up by key rather than by position.
            _options.SpriteFonts.Add("Font1", Content.Load<SpriteFont>("Fonts\\Font1"));
            _options.SpriteFonts.Add("Font2", Content.Load<SpriteFont>("Fonts\\Font1"));

            // Read relative to the process working directory, not the Content root; a missing file
            // throws here and stops loading before the manager exists.
            _options.GameObjects = File.ReadAllText("GameObjects.json");
            _options.GameObjectConfigs = File.ReadAllText("GameObjectConfigs.json");
            // Gives the manager file access through IFileSystem instead of direct FileStream
            // calls.
            _options.FileSystem = new FileSystemLayer();

            
            // Constructed last, once every asset and setting is already in place in _options.
            _manager = new TheSaleManager(_options);
            
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                Exit();

            // Exit only requests shutdown, so the manager still updates on the frame where Escape
            // or Back was pressed.
            _manager.Update(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The clear happens before Begin so each frame starts from a blank buffer.
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // Without a camera, sprites are drawn in screen space with default states. With one,
            // its GetTransformation matrix is applied to every sprite in the batch. In both cases
            // FrontToBack sorts sprites by layer depth at End rather than keeping call order.
            if (_manager.Camera == null)
                spriteBatch.Begin(SpriteSortMode.FrontToBack);
            else
                spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, _manager.Camera.GetTransformation(GraphicsDevice));

            // The manager only queues sprites here, because the sort mode is not Immediate;
            // nothing reaches the screen until End.
            _manager.Draw(gameTime, spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
