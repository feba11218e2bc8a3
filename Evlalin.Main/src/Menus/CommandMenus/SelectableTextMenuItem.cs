/*
 * Turns a text menu entry into a clickable command. A click inside its screen rectangle selects it
 * for 250 ms of game time, optionally dispatches a configured message, and shows an optional
 * highlight texture behind the text. Initialize reads the required command name, the message, the
 * broadcast flag and the texture. SetPosition rebuilds the draw rectangle and a camera-shifted
 * click rectangle. Update records the GameTime that Select depends on, deselects once the duration
 * has passed, and clears JustSelected in two steps.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.Menus.CommandMenus
{
    public class SelectableTextMenuItem : TextMenuItem, ISelectableMenuItem
    {
        public string CommandName { get; protected set; }
        public MessageArgs CommandMsg { get; protected set; }
        public bool Selected { get; protected set; }
        /// <summary>
        /// Raised by Select; the two-step logic in Update keeps it true through one full Update
        /// before clearing it.
        /// </summary>
        public bool JustSelected { get; protected set; }

        /// <summary>
        /// Selection length in milliseconds of game time, measured against the GameTime from the
        /// latest Update.
        /// </summary>
        int _selectedDurationMs = 250;
        public const bool DEFAULT_BroadcastMsg = false;
        bool _broadcastMsg = false;

        public const string ARG_CommandName = "CommandName";
        public const string ARG_SelectedTexture = "SelectedTexture";
        public const string ARG_CommandMsg = "CommandMsg";
        public const string ARG_BroadcastMsg = "BroadcastMsg";
        Texture2D _selectedTexture = null;
        Rectangle _drawRec;
        Rectangle _clickRec;
        TimeSpan _timeSelected = new TimeSpan();
        /// <summary>
        /// Null until the first Update; Select does nothing until it is set.
        /// </summary>
        GameTime _lastTime;

        /// <summary>
        /// Internal half of the two-step JustSelected reset.
        /// </summary>
        bool _justSelected = true;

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

            // Type-checked reads: a value of the wrong type leaves the property null, and a
            // missing CommandName throws below.
            if (args.ContainsKey(ARG_CommandName) && args[ARG_CommandName] is string)
                CommandName = args[ARG_CommandName] as string;

            if (args.ContainsKey(ARG_CommandMsg) && args[ARG_CommandMsg] is MessageArgs)
                CommandMsg = args[ARG_CommandMsg] as MessageArgs;

            Configurable.InitBool(args, ARG_BroadcastMsg, ref _broadcastMsg);

            _selectedTexture = Configurable.InitTexture(args, ARG_SelectedTexture, _engine);

            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
            // The click rectangle is shifted by the negative camera position, or by 0 when there
            // is no camera. Example: native X 100 with the camera at X 40 starts the rectangle at
            // native 60 before screen conversion.
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X-(int)(_engine.Camera?.Position.X??0), Y-(int)(_engine.Camera?.Position.Y??0), GetWidth(), GetHeight()));

            if (CommandName == null)
                throw new ArgumentNullException($"A SelectableTextMenuItem must be initialized with a {ARG_CommandName}");
        }

        public override void Click(ClickArgs eventArgs)
        {
            base.Click(eventArgs);

            // Clicks are tested against the camera-shifted rectangle, not _drawRec.
            if (_clickRec.Contains(eventArgs.Location))
            {
                Select();
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            // The highlight is submitted before base.Draw renders the text.
            if (_selectedTexture != null && Selected)
                drawArgs.SpriteBatch.Draw(_selectedTexture, _drawRec, Color.White);

            base.Draw(drawArgs);
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            _lastTime = updateArgs.GameTime;

            // Example: an item selected at a total game time of 10.0 s is deselected by the first
            // Update after 10.25 s.
            if (Selected && (_lastTime.TotalGameTime - _timeSelected).TotalMilliseconds > _selectedDurationMs)
            {
                Deselect();
            }

            // Trace: Select sets JustSelected, and _justSelected is already true from earlier
            // Updates. The next Update sees both set and clears only _justSelected. The Update
            // after that clears JustSelected and sets _justSelected back to true.
            if (_justSelected && JustSelected)
            {
                _justSelected = false;
            }
            else if (!_justSelected && JustSelected)
            {
                _justSelected = true;
                JustSelected = false;
            }
            else
            {
                _justSelected = true;
            }
        }

        public override void SetPosition(int x, int y, int availableWidth)
        {
            base.SetPosition(x, y, availableWidth);
            _drawRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X - (int)(_engine.Camera?.Position.X ?? 0), Y - (int)(_engine.Camera?.Position.Y ?? 0), GetWidth(), GetHeight()));
        }

        public void Select()
        {
            // Ignored while already selected, so repeated clicks within the window neither restart
            // the timer nor dispatch again.
            if (!Selected && _lastTime != null)
            {
                Selected = true;
                JustSelected = true;

                _timeSelected = _lastTime.TotalGameTime;

                // Dispatches only when BroadcastMsg is true and a CommandMsg was configured.
                if (_broadcastMsg && CommandMsg != null)
                    _engine.Disbatch(CommandMsg);
            }
        }

        public void Deselect()
        {
            Selected = false;
        }
    }
}
