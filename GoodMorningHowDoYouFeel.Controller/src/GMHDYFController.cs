/*
 * Sets up a game layer and drives a conversation that repeats. The constructor sizes the back
 * buffer from either the current display mode or the window options, then creates the factory and
 * its registered types, the sound bank and the loaded objects, and subscribes to the layer's
 * messages. On the first Update it starts background music and dispatches a StartConversation
 * request. Whenever a "StopingConversation" message arrives, the same request is dispatched again,
 * so the conversation starts over.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main.Audio;
using Evlalin.Main;
using Evlalin.Main.Menus;
using Evlalin.Main.Playback;
using Evlalin.Dialog;
using Microsoft.Xna.Framework;


namespace GoodMorningHowDoYouFeel.Controller
{
    public class GMHDYFController : EvlalinLayer
    {
        public GMHDYFController(EvlalinOptions options)
        {
            _options = options;

            // In full screen, the buffer and the viewport both take the adapter's current display
            // mode size; otherwise they use the window width and height from the options.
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

            /* Set up Factory and Factory Types */
            Factory = new GameObjectFactory(this);
            Factory.RegisterTypes<GameObject>();
            Factory.RegisterTypes<IMenuItem>();
            Factory.RegisterTypes<IMediaPlayer>();
            Factory.RegisterTypes<IDialogManager>();

            /* Build our audio object */
            SoundBank = new SoundBank(_options.SoundEffects);

            /* Load our Configs and Game Objects */
            LoadGameObjectConfigs(_options.GameObjectConfigs);
            LoadGameObjects(_options.GameObjects);

            /* Hook on to the OnMessage event of our EvlalinLayer */
            OnMessage += new MessageEvent(Message);

        }

        /// <summary>
        /// Cleared on the first Update so that the music and the conversation start only once.
        /// </summary>
        private bool first = true;

        public override void Update(GameTime gameTime)
        {
            // The base update runs before the one-time startup, so the first dispatch happens
            // after the layer's own update for that frame.
            base.Update(gameTime);


            if (first)
            {
                // Start our Background music
                first = false;

                SoundBank.PlayMusic("music\\273149__sound-artist__spaceship-atmosphere-04_BY");

                // Start our Conversation Manager
                Disbatch("Daedlus", "DialogManager", "StartConversation", new Dictionary<string,object>(){{"ConversationConfig", "TheConversation"}});
            }

        }


        public void Message(MessageArgs msgArgs)
        {
            // A null message is ignored.
            if (msgArgs != null)
            {
                switch (msgArgs.Title)
                {
                    // Only this title is handled; any other title does nothing.
                    case "StopingConversation":
                        // Restart the conversation
                        Disbatch("Daedlus", "DialogManager", "StartConversation", new Dictionary<string, object>() { { "ConversationConfig", "TheConversation" } });

                        break;
                }
            }
        }
    }
}
