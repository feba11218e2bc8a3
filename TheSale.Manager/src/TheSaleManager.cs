/*
 * Sets up the game layer: it sizes the back buffer and viewport for fullscreen or windowed mode,
 * creates the camera, registers the object types the factory can build, and loads the sound bank,
 * the object configs and the objects. On the first Update it sends StartGame to all objects and
 * starts the music.
 */
using Evlalin.Main.Playback.Media;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;
using Evlalin.Main.Audio;
using Microsoft.Xna.Framework.Input.Touch;

using Microsoft.Xna.Framework.Input;
using Evlalin.Main.Menus;
using Evlalin.Main.Playback;
using Evlalin.Dialog;
using Evlalin.Isometric;
using Evlalin.Physics;

namespace TheSale.Manager
{
    public class TheSaleManager : EvlalinLayer
    {
        private IGameObject _world = null;
        bool first = true;

        public TheSaleManager(EvlalinOptions options) : base()
        {
            // Fullscreen takes the display's current resolution, while windowed mode uses the
            // sizes given in the options; both compute the viewport from the size they chose.
            if (options.Fullscreen)
            {
                options.GraphicsDeviceManager.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
                options.GraphicsDeviceManager.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                options.GraphicsDeviceManager.IsFullScreen = true;
                options.GraphicsDeviceManager.ApplyChanges();
                CalculateViewPort(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height);
            }
            else
            {
                options.GraphicsDeviceManager.PreferredBackBufferHeight = options.WindowHeight;
                options.GraphicsDeviceManager.PreferredBackBufferWidth = options.WindowWidth;
                options.GraphicsDeviceManager.IsFullScreen = false;
                options.GraphicsDeviceManager.ApplyChanges();
                CalculateViewPort(options.WindowWidth, options.WindowHeight);
            }
            Camera = new Camera2D(this);

            _options = options;

            FileSystem = _options.FileSystem;
            Factory = new GameObjectFactory(this);
            // The factory can only build objects whose types are registered, so these calls must
            // come before the configs and objects are loaded below.
            Factory.RegisterTypes<GameObject>();
            Factory.RegisterTypes<IMenuItem>();
            Factory.RegisterTypes<IMediaPlayer>();
            Factory.RegisterTypes<IDialogManager>();
            Factory.RegisterTypes<IIsoTile>();
            Factory.RegisterTypes<IPhysicsWorld>();

            Factory.RegisterTypes<ConversationManager>();
            SoundBank = new SoundBank(_options.SoundEffects);
            LoadGameObjectConfigs(_options.GameObjectConfigs);
            LoadGameObjects(_options.GameObjects);

            _world = (IGameObject)GetObjectByConfigName("World");

            OnMessage += Message;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // This work waits for the first Update, so it runs once after the constructor has
            // created every object; the flag stops it from repeating.
            if (first)
            {
                first = false;
                Disbatch("Manager", "All", "StartGame", null);
                SoundBank.PlayMusic("Muisc\\PurplePlanet_UpYourStreet");
            }
        }

        public void Message(MessageArgs msgArgs)
        {
        }
    }

    /// <summary>
    /// Adds nothing to EvlalinOptions.
    /// </summary>
    public class TheSaleOptions : EvlalinOptions
    {
        public TheSaleOptions() : base()
        {

        }
    }
}
