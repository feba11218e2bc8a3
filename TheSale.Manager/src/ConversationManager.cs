/*
 * Runs the door-to-door visits: it tracks which house trigger area the player stands in and starts
 * one conversation per house per day. When Space is pressed in an unvisited area, it picks a
 * random conversation config, plays a knock, pauses the physics world, shows the character image
 * and asks the DialogManager to start that conversation. A StopingConversation message undoes this
 * and plays a sound chosen by the result. DayChange forgets the visited houses. Initialize must
 * run first, because it builds the sound lists and the visited list and looks up the physics
 * world.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Evlalin.Main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using Evlalin.Dialog;
using Evlalin.Physics;
using Microsoft.Xna.Framework.Input;

namespace TheSale.Manager
{
    public class ConversationManager : GameObject
    {
        public const string ARG_PhysicsWorldName = "PhysicsWorldName";
        public const string ARG_ConversationConfigs = "ConversationConfigs";
        public const string ARG_CharImgX = "CharImgX";
        public const string ARG_CharImgY = "CharImgY";
        public const string ARG_CharImgWidth = "CharImgWidth";
        public const string ARG_CharImgHeight = "CharImgHeight";

        /// <summary>
        /// The conversation config names to pick from; Initialize requires at least one.
        /// </summary>
        string[] _conversationConfigs;
        private string[] _knockSounds;
        private string[] _doorCloseSounds;
        private string[] _doorCloseRudeSounds;

        /// <summary>
        /// Name of the trigger area the player is in, or empty when outside; it is also the key
        /// stored in _visitedHouses.
        /// </summary>
        private string _curArea = "";

        private bool _inArea = false;
        private bool _displayChar = false;
        private bool _startConversation = false;
        private bool _inConversation = false;

        /// <summary>
        /// Area names already used since the last DayChange; an area in this list cannot start
        /// another conversation.
        /// </summary>
        private List<string> _visitedHouses = null;

        string _physicsWorldName = null;
        IPhysicsWorld _world = null;
        /// <summary>
        /// Used for sound picks, while _rand below picks conversations.
        /// </summary>
        Random rnd = new Random();

        Texture2D _charTexture = null;
        int _charX = 0;
        int _charY = 0;
        int _charWidth = 0;
        int _charHeight = 0;
        IConversation _curConversation = null;

        Random _rand = new Random();

        public ConversationManager(IEvlalinLayer layer) : base(layer)
        {

        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            _visitedHouses = new List<string>();
            _knockSounds = new string[] 
            { 
                "SFX\\Knock\\388395_02_C0",
                "SFX\\Knock\\388395_01_C0",
                "SFX\\Knock\\383761_03_C0",
                "SFX\\Knock\\383761_02_C0",
                "SFX\\Knock\\383761_01_C0",
                "SFX\\Knock\\372917_04_C0",
                "SFX\\Knock\\372917_03_C0",
                "SFX\\Knock\\372917_02_C0",
                "SFX\\Knock\\372917_01_C0",
                "SFX\\Knock\\243033_01_C0"
            };

            _doorCloseSounds = new string[]
            {
                "SFX\\Door\\266682_Close_01_C0",
                "SFX\\Door\\117614_Close_01_C0",
                "SFX\\Door\\31548_Close_01_C0"
            };

            _doorCloseRudeSounds = new string[]
            {
                "SFX\\Door\\237791_CloseHard_02_C0",
                "SFX\\Door\\237791_CloseHard_01_C0"
            };

            _physicsWorldName = Configurable.InitString(ARG_PhysicsWorldName, args);
            // The physics world is found by the configured object name, so that object must
            // already exist when this runs.
            _world = (IPhysicsWorld)_engine.Factory.FindGameObjectByName(_physicsWorldName);

            Configurable.InitInt(args, ARG_CharImgX, ref _charX);
            Configurable.InitInt(args, ARG_CharImgY, ref _charY);
            Configurable.InitInt(args, ARG_CharImgWidth, ref _charWidth);
            Configurable.InitInt(args, ARG_CharImgHeight, ref _charHeight);
            
            _conversationConfigs = Configurable.InitArray<string>(ARG_ConversationConfigs, args);

            //test arg bounds
            if (_conversationConfigs == null || _conversationConfigs.Length < 1)
                throw new System.Exception("Coould not load a list of Conversation Configs");

            // Both checks throw, so a bad config stops the game at load time instead of failing
            // during play.
            if(_world == null)
                throw new System.Exception(string.Format("Could not find Physics World. '{0}'", _physicsWorldName));
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            //if we are in the area and not already in conversation, allow a conversation to start
            if (_inArea &&
                _curConversation == null &&
                Keyboard.GetState().IsKeyDown(Keys.Space) &&
                !_visitedHouses.Contains(_curArea)
            )
            {
                // The area is marked visited before anything else, so holding Space cannot start a
                // second conversation here.
                var configName = SelectConversation();

                _visitedHouses.Add(_curArea);
                _engine.SoundBank.PlaySound(_knockSounds[rnd.Next(0, _knockSounds.Length)]);
                _displayChar = true;
                // Physics stays paused until the StopingConversation message turns it back on.
                _world.PhysicsRunning = false;
                _curConversation = _engine.GetObjectByConfigName(configName) as IConversation;
                // The character image comes from the conversation's preferred image; if it cannot
                // be found, Draw simply shows nothing.
                _charTexture = _engine.GetTexture(_curConversation?.PreferedImg);
                _engine.Disbatch(
                    GetType().Name,
                    "DialogManager",
                    "StartConversation",
                    new Dictionary<string, object>
                    {
                        { "ConversationConfig", configName }
                    }
                );
            }
        }

        protected string SelectConversation()
        {
            // Next's upper bound is exclusive, so every index from 0 to Length - 1 can be chosen.
            return _conversationConfigs[_rand.Next(0, _conversationConfigs.Length)];
        }

        public override void Draw(DrawArgs drawArgs)
        {
            base.Draw(drawArgs);

            // The camera position is added to the configured spot, so with the camera at (100, 50)
            // and CharImgX 20, CharImgY 10 the image is drawn at (120, 60).
            Rectangle bounds = new Rectangle(_charX + (int)(_engine?.Camera.Position.X ?? 0 ), _charY + (int)(_engine?.Camera.Position.Y ?? 0), _charWidth, _charHeight);

            if(_displayChar && _charTexture != null)
            {
                drawArgs.SpriteBatch.Draw(
                    _charTexture, 
                    bounds, 
                    null, 
                    Color.White, 
                    Rotation, 
                    Vector2.Zero, 
                    SpriteEffects.None, 
                    Z
                );
            }
        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);
            // Any other titled message with a sender counts as a possible trigger area event; only
            // senders that match the pattern below are used.
            if (msgArgs?.Title != "StopingConversation" &&
                msgArgs?.Title != "DayChange" &&
                msgArgs.From != null
               )
            {
                // The pattern has no anchors and allows zero digits, so "houseTriggerArea" and
                // "house12TriggerArea" both match, even inside a longer name.
                if(Regex.IsMatch(msgArgs.From, @"house[0-9]*TriggerArea"))
                {
                    // The _inArea guards keep the first area entered until it is exited; entering
                    // or leaving an overlapping area is ignored.
                    if (msgArgs.Title == "Entered Trigger Area" && !_inArea)
                    {
                        _curArea = msgArgs.From;
                        _inArea = true;
                    }
                    else if (msgArgs.Title == "Exit Trigger Area" && _inArea && msgArgs.From == _curArea)
                    {
                        _curArea = "";
                        _inArea = false;
                    }
                }
            }
            else if(msgArgs?.Title == "StopingConversation")
            {
                // This undoes the state set when the conversation started, so the player can move
                // again and a new visit can begin.
                _world.PhysicsRunning = true;
                _displayChar = false;
                _curConversation = null;

                // "Sale" plays the register sound, "Rude" plays a hard door slam, and any other
                // result, or none, plays a normal door close.
                if (msgArgs.Args.ContainsKey("Result") &&
                    (string)msgArgs.Args["Result"] == "Sale")
                    _engine.SoundBank.PlaySound("SFX\\209578__sampleuser__cash-register-purchase_CC0");
                else if (msgArgs.Args.ContainsKey("Result") &&
                    (string)msgArgs.Args["Result"] == "Rude")
                    _engine.SoundBank.PlaySound(_doorCloseRudeSounds[rnd.Next(0, _doorCloseRudeSounds.Length)]);
                else
                    _engine.SoundBank.PlaySound(_doorCloseSounds[rnd.Next(0, _doorCloseSounds.Length)]);
            }
            else if(msgArgs.Title == "DayChange")
            {
                // Clearing the list lets every house be visited again on the new day.
                _visitedHouses.Clear();
            }
        }
    }
}
