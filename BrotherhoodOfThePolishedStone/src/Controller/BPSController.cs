using System.Collections.Generic;
using Evlalin.Main;
using Evlalin.Main.Audio;
using Evlalin.Main.Playback;
using Evlalin.Dialog;
using Microsoft.Xna.Framework;

namespace BrotherhoodOfThePolishedStone.Controller
{
    /// <summary>
    /// Starts the opening slides, then hands over to the church murmur and the conversation; the
    /// slides, backgrounds and conversation themselves come from the data files.
    /// </summary>
    public class BPSController : EvlalinLayer
    {
        private bool first = true;

        public BPSController(BPSOptions options)
        {
            _options = options;

            // Game1 has already applied its back buffer, so the view port follows the device.
            CalculateViewPort(options.GraphicsDevice.PresentationParameters.BackBufferWidth, options.GraphicsDevice.PresentationParameters.BackBufferHeight);

            Factory = new GameObjectFactory(this);
            Factory.RegisterTypes<GameObject>();
            Factory.RegisterTypes<IDialogManager>();

            SoundBank = new SoundBank(_options.SoundEffects);

            LoadGameObjectConfigs(_options.GameObjectConfigs);
            LoadGameObjects(_options.GameObjects);

            OnMessage += new MessageEvent(Message);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The slides start on the first Update, once every loaded object is set up.
            if (first)
            {
                first = false;
                Disbatch("BPSController", "MediaPlayer", MediaPlayer.ARG_MSG_TITLE_Start, new Dictionary<string, object>() { { MediaPlayer.ARG_MSG_ARG_Start_PlaylistConfig, "Opening" } });
            }
        }

        public void Message(MessageArgs msgArgs)
        {
            if (msgArgs?.Title == MediaPlayer.defaultEndMsgTitle)
            {
                SoundBank.PlayMusic("Music\\241143__jmbphilmes__walla-medium-sized-church2");
                Disbatch("BPSController", "DialogManager", DialogManager.MSG_TITLE_Start, new Dictionary<string, object>() { { DialogManager.ARG_ConversationConfig, "TheBrotherhood" } });
            }
            else if (msgArgs?.Title == "StartingDialog" && msgArgs.Args["DialogID"] as string == "Join")
            {
                SoundBank.PlaySound("SFX\\138113__snakebarney__small-crowd-applause-2");
            }
        }
    }

    public class BPSOptions : EvlalinOptions
    {
        public BPSOptions() : base()
        {

        }
    }
}
