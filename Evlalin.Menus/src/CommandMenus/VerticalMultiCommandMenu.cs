/*
 * Gathers toggle selections from child items by toggle group and records a command choice once
 * every required group has enough selections. Initialize reads each group's wanted count and
 * required flag from argument keys. Message handles "ToggledOn" and "ToggledOff" messages to keep
 * a list of selected item names per group. Update checks the required groups, passes the result to
 * dependent children and, while no choice is recorded, takes a selected child's command,
 * optionally dispatches its message and copies the selections into Options. Destroy clears the
 * recorded choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main;

namespace Evlalin.Menus.CommandMenus
{
    public class VerticalMultiCommandMenu : InGameMenuBase, ICommandMenu
    {
        public enum MultiCmdMenuStates
        {
            WaitingForInput,
            ChoicesSelected,
            MenuConfirmed
        }

        #region Constants
        public const int DEFAULT_ARG_ChoiceCount = 2;
        /// <summary>
        /// The group name follows the colon: a key "ToggleCount:Weapon" with value 2 means group
        /// "Weapon" wants two selections. Only the text between the first and second colon is used.
        /// </summary>
        public const string ARG_ToggleCount = "ToggleCount:";
        public const string ARG_ToggleRequired = "ToggleRequired:";
        #endregion

        #region Variables
        protected MultiCmdMenuStates _curState;
        /// <summary>
        /// Wanted selections per group; groups not listed want 1.
        /// </summary>
        protected Dictionary<string, int> _toggleCounts;
        /// <summary>
        /// Groups whose value is true must be filled before any choice is taken.
        /// </summary>
        protected Dictionary<string, bool> _toggleReq;
        /// <summary>
        /// Names of toggled-on items per group, oldest first, so the oldest is the one evicted.
        /// </summary>
        protected Dictionary<string, List<string>> _selectedToggles;
        #endregion

        #region Properties
        public bool BroadcastChoice { get; set; }
        public string ChoiceName { get; protected set; }
        public MessageArgs ChoiceMessage { get; protected set; }
        public Dictionary<string, string> Options { get; protected set; }
        protected int _ChoiceCount = DEFAULT_ARG_ChoiceCount;
        public int ChoiceCount
        {
            get { return _ChoiceCount; }
            set { _ChoiceCount = value; }
        }
        #endregion
        #region Constructor
        public VerticalMultiCommandMenu(IEvlalinLayer layer)
            : base(layer)
        {
            this.Options = new Dictionary<string, string>();
            _toggleCounts = new Dictionary<string, int>();
            _toggleReq = new Dictionary<string, bool>();
            _selectedToggles = new Dictionary<string, List<string>>();
        }
        #endregion
        #region Functions
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            _curState = MultiCmdMenuStates.WaitingForInput;

            foreach (var arg in args)
            {
                if (arg.Key.StartsWith(ARG_ToggleCount))
                {
                    string[] sp = arg.Key.Split(':');
                    if (sp.Length > 1)
                    {
                        int intVal = 0;
                        // Values may be an int or a numeric string; any other type leaves 0, and a
                        // non-numeric string makes int.Parse throw.
                        if (arg.Value is int) intVal = (int)arg.Value;
                        if (arg.Value is string) intVal = int.Parse(arg.Value as string);
                        _toggleCounts.Add(sp[1], intVal);
                    }
                }
                else if (arg.Key.StartsWith(ARG_ToggleRequired))
                {
                    string[] sp = arg.Key.Split(':');
                    if (sp.Length > 1)
                    {
                        bool boolVal = false;
                        // Values may be a bool or a "true"/"false" string; any other type leaves
                        // false.
                        if (arg.Value is bool) boolVal = (bool)arg.Value;
                        if (arg.Value is string) boolVal = bool.Parse(arg.Value as string);
                        _toggleReq.Add(sp[1], boolVal);
                    }
                }
            }
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            var itemsDepends = FindChildrenByType<IDependentMenuItem>().Select(x => x as IDependentMenuItem);

            bool enableChoices = true;
            // A required group blocks choices while it has fewer names than wanted. For example, a
            // group wanting 2 with one name sets enableChoices to false. With no required groups,
            // choices stay enabled.
            foreach (var tReq in _toggleReq)
            {
                if (tReq.Value)
                {
                    if (!_selectedToggles.ContainsKey(tReq.Key) || _selectedToggles[tReq.Key].Count < GetWantedToggleCount(tReq.Key))
                    {
                        enableChoices = false;
                        break;
                    }
                }
            }

            // Dependent children get the flag on every Update, so it also turns false again after
            // a deselect.
            foreach (var item in itemsDepends)
            {
                item.AllRequiredFields = enableChoices;
            }

            var items = FindChildrenByType<ISelectableMenuItem>().Select(x => x as ISelectableMenuItem);
            // A null ChoiceName means no choice is recorded yet. Once it is set, later Updates
            // leave it alone until Destroy clears it. The loop does not break, so if several items
            // are selected, the last one wins.
            if (ChoiceName == null && enableChoices)
            {
                foreach (var item in items)
                {
                    if (item.Selected)
                    {
                        ChoiceName = item.CommandName;
                        ChoiceMessage = item.CommandMsg;
                        if (BroadcastChoice && ChoiceMessage != null)
                            _engine.Disbatch(ChoiceMessage);

                        this.Options = new Dictionary<string, string>();
                        foreach (var kvp in _selectedToggles)
                        {
                            // Each group becomes one entry whose names are joined by ';'. For
                            // example, group "A" with "x" and "y" gives "x;y".
                            this.Options.Add(kvp.Key, string.Join(";", kvp.Value));
                        }
                    }
                }
            }
        }

        protected int GetWantedToggleCount(string toggleGroup)
        {
            if (_toggleCounts.ContainsKey(toggleGroup))
                return _toggleCounts[toggleGroup];
            return 1;
        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);

            // Messages without a sender or args are ignored.
            if (msgArgs.From != null && msgArgs.Args != null)
            {
                if (msgArgs.Title == "ToggledOn") selectToggle(msgArgs);
                else if (msgArgs.Title == "ToggledOff") deselectToggle(msgArgs);
            }
        }

        #region Helper Functions
        protected void selectToggle(MessageArgs msgArgs)
        {
            string toggleGroup = msgArgs.Args["ToggleGroup"] as string;
            if (!_selectedToggles.ContainsKey(toggleGroup))
                _selectedToggles.Add(toggleGroup, new List<string>());

            // Toggling on an item already in the list changes nothing.
            if (_selectedToggles[toggleGroup].Contains(msgArgs.From)) { }//do nothing
            else if (_selectedToggles[toggleGroup].Count == 0)
            {
                _selectedToggles[toggleGroup].Add(msgArgs.From);
            }
            else
            {
                int wantedAmt = _toggleCounts.ContainsKey(toggleGroup) ? _toggleCounts[toggleGroup] : 1;
                if (_selectedToggles[toggleGroup].Count < wantedAmt)
                {
                    _selectedToggles[toggleGroup].Add(msgArgs.From);
                }
                else if (_selectedToggles[toggleGroup].Count >= wantedAmt)
                {
                    // When the group is full, the oldest name is evicted and its item is reset to
                    // Normal. For example, with a wanted count of 2, [a,b] plus c gives [b,c], and
                    // a goes back to Normal.
                    var prevItem = _selectedToggles[toggleGroup][0];
                    _selectedToggles[toggleGroup].RemoveAt(0);
                    _selectedToggles[toggleGroup].Add(msgArgs.From);

                    var toggleItem = (IToggleMenuItem)FindChildByName(prevItem);
                    toggleItem.CurState = ToggleMenuItemState.Normal;
                }
            }
        }

        protected void deselectToggle(MessageArgs msgArgs)
        {
            string toggleGroup = msgArgs.Args["ToggleGroup"] as string;
            // Creating an empty list here makes the group show up in Options as an empty string.
            if (!_selectedToggles.ContainsKey(toggleGroup))
                _selectedToggles.Add(toggleGroup, new List<string>());

            _selectedToggles[toggleGroup].Remove(msgArgs.From);
        }
        #endregion

        public override void Destroy()
        {
            base.Destroy();

            // Clearing these lets the next Update record a fresh choice.
            ChoiceMessage = null;
            ChoiceName = null;
        }
        #endregion
    }
}
