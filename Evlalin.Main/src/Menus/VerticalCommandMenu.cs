/*
 * A command menu that waits out an input delay, then watches its selectable children and records
 * the command of a selected item as its choice. Initialize resets the choice and reads an optional
 * button sound and the delay in milliseconds. Update first measures the delay against game time,
 * then reads each item's Selected flag and stores that item's CommandName and CommandMsg,
 * optionally dispatching the message and playing the sound. Clear drops the choice and deselects
 * every item so another choice can be made.
 */
using System;
using System.Collections.Generic;

using Evlalin.Main.Menus.CommandMenus;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Evlalin.Main.Menus
{
    public class VerticalCommandMenu : InGameMenuBase, ICommandMenu
    {
        public const string ARG_SoundEffect = "SFX:Btn";
        public const string ARG_InputDelay = "InputDelay";
        /// <summary>
        /// Milliseconds, compared in Update with the elapsed TotalGameTime.
        /// </summary>
        public const double DEFAULT_InputDelay = 500;
        public bool BroadcastChoice { get; set; }
        public string ChoiceName { get; protected set; }
        public MessageArgs ChoiceMessage { get; protected set; }
        public Dictionary<string, string> Options { get; protected set; }

        protected GameTime _lastTime;
        protected string _btnSfx = null;
        protected double _inputDelay = DEFAULT_InputDelay;
        protected bool _inputReady = false;
        /// <summary>
        /// Game time of the first update spent waiting; it is cleared again once input is ready.
        /// </summary>
        protected TimeSpan? _cmdStart = null;

        public VerticalCommandMenu(IEvlalinLayer layer) : base(layer)
        {
        }
        
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            ChoiceMessage = null;
            ChoiceName = null;
            _inputReady = false;
            if (args.ContainsKey(ARG_SoundEffect) && args[ARG_SoundEffect] is string)
                _btnSfx = args[ARG_SoundEffect] as string;

            Configurable.InitDouble(args, ARG_InputDelay, ref _inputDelay);
        }



        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            var menuItems = _children.Where(c => c is ISelectableMenuItem).Select(c => c as ISelectableMenuItem);
            // Choices are recorded only once input is ready and no choice is held; an item that is
            // still Selected when the delay ends is recorded then.
            if (_inputReady && ChoiceName == null)
            {
                // All selected items are handled in one pass: each one plays the sound and may
                // dispatch, and the last one's name and message are the ones kept.
                foreach (var c in menuItems)
                { 
                    if (c.Selected)
                    {
                        ChoiceName = c.CommandName;
                        ChoiceMessage = c.CommandMsg;
                        if(BroadcastChoice && ChoiceMessage != null)
                            _engine.Disbatch(ChoiceMessage);
                        if (_btnSfx != null)
                            _engine.SoundBank.PlaySound(_btnSfx, 1, 0, 0);
                    }
                }


                
            }
            else if (!_inputReady)
            {
                if (!_cmdStart.HasValue)
                {
                    _cmdStart = updateArgs.GameTime.TotalGameTime;
                }
                else if ((updateArgs.GameTime.TotalGameTime - _cmdStart.Value).TotalMilliseconds > _inputDelay)
                {
                    _inputReady = true;
                    _cmdStart = null;
                }
            }

        }

        /// <summary>
        /// Clear leaves _inputReady set, so after it new choices are accepted without another
        /// delay.
        /// </summary>
        public void Clear()
        {
            ChoiceName = null;
            ChoiceMessage = null;
            var menuItems = _children.Where(c => c is ISelectableMenuItem).Select(c => c as ISelectableMenuItem);
            foreach (var c in menuItems)
            {
                c.Deselect();
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            ChoiceMessage = null;
            ChoiceName = null;
        }


    }
}
