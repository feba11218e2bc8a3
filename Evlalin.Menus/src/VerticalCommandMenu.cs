using System;
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;

namespace Evlalin.Menus
{
    /// <summary>
    /// A vertical command menu with optional background image.  Use this menu to group commands together.  When a menu option
    /// is selected, this menu item will remember the message in a property named "ChoiceMessage", and will also "Disbatch"
    /// the message if in broadcast mode.
    /// 
    /// A delay was added as a hack to fix an annoying issue where the command a player clicks gets "chained" into the next
    /// screen, thus clicking like 4 things at once.  100-200ms feels good.  Its user input, this is the tolerance range
    /// imho, use it in good faith.
    /// </summary>
    public class VerticalCommandMenu : InGameMenuBase, ICommandMenu
    {
        /// <summary>
        /// The first Update starts the timer, and input is accepted once more than this many ms
        /// have passed.
        /// </summary>
        public const double DEFAULT_InputDelay = 500;   //in ms

        public bool BroadcastChoice { get; set; }

        public const string ARG_SoundEffect = "SFX:Btn";
        public const string ARG_InputDelay = "InputDelay";

        public string ChoiceName { get; protected set; }
        public MessageArgs ChoiceMessage { get; protected set; }
        public Dictionary<string, string> Options { get; protected set; }

        protected string _btnSfx = null;
        protected double _inputDelay = DEFAULT_InputDelay;
        protected bool _inputReady = false;
        protected TimeSpan? _cmdStart = null;
        protected GameTime _lastTime;

        public VerticalCommandMenu(IEvlalinLayer layer)
            : base(layer)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            ChoiceMessage=null;
            ChoiceName=null;
            _inputReady = false;
            if (args.ContainsKey(ARG_SoundEffect) && args[ARG_SoundEffect] is string) _btnSfx=args[ARG_SoundEffect] as string;
            args.InitDouble(ARG_InputDelay, ref _inputDelay);
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            // Only ISelectableMenuItem children can make a choice; other children are ignored
            // here.
            IEnumerable<ISelectableMenuItem> desired = _children.Where(c => c is ISelectableMenuItem).Select(c => c as ISelectableMenuItem);
            if (_inputReady) //input delay has passed
            {
                // The choice is latched: after one is made, later selections are ignored until
                // Initialize clears ChoiceName.
                if (ChoiceName == null)
                {
                    // Every item selected in the same frame is processed, dispatched and sounded;
                    // the last one stays as the choice.
                    foreach (ISelectableMenuItem item in desired)
                    {
                        if (item.Selected)
                        {
                            ChoiceName = item.CommandName;
                            ChoiceMessage = item.CommandMsg;
                            if (BroadcastChoice && ChoiceMessage != null) _engine.Disbatch(ChoiceMessage);
                            if (_btnSfx != null) _engine.SoundBank.PlaySound(_btnSfx);
                        }
                    }
                }
            } else if (!_inputReady) //in a pause before further inputs allowed
            {
                // TotalGameTime is used so the delay follows game time, not wall-clock time.
                if (_cmdStart == null) //not time started, set it
                {
                    _cmdStart = updateArgs.GameTime.TotalGameTime;
                } else if ((updateArgs.GameTime.TotalGameTime - _cmdStart.Value).TotalMilliseconds > _inputDelay) //timer set and up, reset
                {
                    _inputReady = true;
                    _cmdStart = null;
                }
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
