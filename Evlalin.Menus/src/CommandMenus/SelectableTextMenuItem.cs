/*
 * Adds click selection to a text item: Click tests the click location against a screen rectangle
 * and calls Select, which marks the item selected, stamps the game time and optionally dispatches
 * CommandMsg. Update records the latest GameTime, clears the selection after 250 ms of game time,
 * and steps the JustSelected flag back to false. VerticalCommandMenu reads Selected, CommandName
 * and CommandMsg from outside. SetPosition must run after layout so the drawing and click
 * rectangles match the aligned text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;

namespace Evlalin.Menus.CommandMenus
{
    /// <summary>
    /// This is a text menu item with option to select based on recognized mouse or touch input.  By default when selected (touched or clicked), 
    /// this item will simply dispatch a predefined message, if selected as an option.  This can be switched to use the "Disatch" method in certain
    /// container classes or whatever else you need with custom code.
    /// </summary>
    public class SelectableTextMenuItem : TextMenuItem, ISelectableMenuItem
    {
        public const bool DEFAULT_BroadcastMsg = false;
        public string CommandName { get; protected set; }
        public MessageArgs CommandMsg { get; protected set; }
        public bool Selected { get; protected set; }
        public bool JustSelected { get; protected set; }

        public const string ARG_CommandName = "CommandName";
        public const string ARG_SelectedTexture = "SelectedTexture";
        public const string ARG_CommandMsg = "CommandMsg";
        public const string ARG_BroadcastMsg = "BroadcastMsg";

        private Rectangle _drawRec;
        private Rectangle _clickRec;
        /// <summary>
        /// Selection lasts this long in game time before Update clears it.
        /// </summary>
        private int _selectedDurationMs = 250;
        private bool _broadcastMsg = DEFAULT_BroadcastMsg;

        private Texture2D _selectedTexture = null;
        private GameTime _lastTime;
        private TimeSpan _timeSelected=new TimeSpan();

        /// <summary>
        /// Shadow of JustSelected, used to keep the public flag set for one extra Update.
        /// </summary>
        private bool _justSelected = true;

        public SelectableTextMenuItem(IEvlalinLayer layer)
            : base(layer)
        {

        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            CommandName = null;
            CommandMsg = null;
            Selected = false;
            _justSelected = false;

            if (args.ContainsKey(ARG_CommandName) && args[ARG_CommandName] is string) CommandName = args[ARG_CommandName] as string;
            if (args.ContainsKey(ARG_CommandMsg) && args[ARG_CommandMsg] is MessageArgs) CommandMsg = args[ARG_CommandMsg] as MessageArgs;
            args.InitBool(ARG_BroadcastMsg, ref _broadcastMsg);
            _selectedTexture = args.InitTexture(ARG_SelectedTexture, _engine);

            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
            // Subtracts the camera position, or zero without a camera, before converting, so
            // clicks are compared against a camera-relative rectangle; the draw rectangle has no
            // such offset.
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X-(int)(_engine.Camera?.Position.X ?? 0), Y-(int)(_engine.Camera?.Position.Y ?? 0), GetWidth(), GetHeight()));

            // Only CommandName is required; CommandMsg may stay null, and then nothing is
            // dispatched.
            if (CommandName == null) throw new ArgumentNullException(String.Format("A SelectableTextMenuItem must be initialized with a {0}", ARG_CommandName));
        }

        public override void Click(ClickArgs eventArgs)
        {
            base.Click(eventArgs);
            if (_clickRec.Contains(eventArgs.Location))
            {
                Select();
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // The selected background is drawn before the text, and only when a SelectedTexture
            // was given.
            if (_selectedTexture != null && Selected) drawArgs.SpriteBatch.Draw(_selectedTexture, _drawRec, Color.White);
            base.Draw(drawArgs);
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            _lastTime = updateArgs.GameTime;
            // Example: selected at 10.000 s of game time, the item stays selected until the first
            // Update after 10.250 s.
            if (Selected && (_lastTime.TotalGameTime - _timeSelected).TotalMilliseconds > _selectedDurationMs)
            {
                Deselect();
            }

            // Traced from Select: the next Update clears only the shadow and the one after clears
            // JustSelected, so JustSelected stays true through one full Update; otherwise the
            // shadow returns to true.
            if (_justSelected && JustSelected)
            {
                _justSelected = false;
            } else if (!_justSelected && JustSelected)
            {
                _justSelected = true;
                JustSelected = false;
            } else
            {
                _justSelected = true;
            }
        }

        public override void SetPosition(int x, int y, int availableWidth)
        {
            base.SetPosition(x, y, availableWidth);
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
            // Both rectangles are rebuilt from the aligned X and Y, and the click rectangle again
            // subtracts the camera position.
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X - (int)(_engine.Camera?.Position.X ?? 0), Y - (int)(_engine.Camera?.Position.Y ?? 0), GetWidth(), GetHeight()));

        }

        public void Select()
        {
            // Ignored before the first Update, since the selection time comes from the last
            // GameTime, and while already selected, so repeated clicks neither restart the timer
            // nor dispatch again.
            if (!Selected && _lastTime!=null)
            {
                Selected = true;
                JustSelected = true;
                _timeSelected = _lastTime.TotalGameTime;
                // Dispatches only when BroadcastMsg was set and a CommandMsg was given.
                if (_broadcastMsg && CommandMsg!=null) _engine.Disbatch(CommandMsg);
            }
        }

        public void Deselect()
        {
            Selected = false;
        }
    }
}
