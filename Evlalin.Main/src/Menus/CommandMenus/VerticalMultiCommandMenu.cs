/*
 * Command menu that records one chosen command and collects toggle selections grouped by name.
 * Initialize reads per-group limits from "ToggleCount:<group>" args and required flags from
 * "ToggleRequired:<group>" args. Message keeps, per group, the names of toggles that reported
 * ToggledOn, oldest first and capped at the group's count. Update tells dependent items whether
 * every required group is full. While no choice is recorded, it takes the selected item's command
 * and snapshots the toggle lists into Options. Clear resets all of this so a new choice can be
 * made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main;

namespace Evlalin.Main.Menus.CommandMenus
{
    public class VerticalMultiCommandMenu : InGameMenuBase, ICommandMenu
    {
        public const int DEFAULT_ARG_ChoiceCount = 2;
        public enum MultiCmdMenuStates
        {
            WaitingForInput,
            ChoicesSelected,
            MenuConfirmed,
        }
        protected MultiCmdMenuStates _curState;

        //Config Args
        public const string ARG_ToggleCount = "ToggleCount:";
        public const string ARG_ToggleRequired = "ToggleRequired:";



        //Properties
        public bool BroadcastChoice { get; set; }
        public string ChoiceName { get; protected set; }
        public MessageArgs ChoiceMessage { get; protected set; }
        public Dictionary<string, string> Options { get; protected set; }
        public int ChoiceCount
        {
            get { return _ChoiceCount; }
            set { _ChoiceCount = value; }
        }
        protected int _ChoiceCount = DEFAULT_ARG_ChoiceCount;

        /// <summary>
        /// Group name to wanted number of toggles; groups not listed default to 1.
        /// </summary>
        protected Dictionary<string, int> _toggleCounts;
        protected Dictionary<string, bool> _toggleReq;
        /// <summary>
        /// Group name to the names of toggles now on, in the order they were turned on.
        /// </summary>
        protected Dictionary<string, List<string>> _selectedToggles;

        public VerticalMultiCommandMenu(IEvlalinLayer layer)
            : base(layer)
        {
            Options = new Dictionary<string, string>();
            _toggleCounts = new Dictionary<string, int>();
            _toggleReq = new Dictionary<string, bool>();
            _selectedToggles = new Dictionary<string, List<string>>();
        }

        #region InGameMenuBase Interfaces
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _curState = MultiCmdMenuStates.WaitingForInput;

            foreach (var arg in args)
            {
                string[] splitName;
                if (arg.Key.StartsWith(ARG_ToggleCount))
                {
                    // Only the text after the first colon names the group, e.g.
                    // "ToggleCount:color" gives "color"; two keys that share that part make Add
                    // throw.
                    splitName = arg.Key.Split(':');
                    if (splitName.Length > 1)
                    {
                        int count = 0;
                        // An int or a numeric string sets the count; a value of any other type
                        // leaves it 0.
                        if (arg.Value is int)
                            count = (int)arg.Value;
                        if (arg.Value is string)
                            count = int.Parse(arg.Value as string);
                        _toggleCounts.Add(splitName[1], count);
                    }
                }
                else if (arg.Key.StartsWith(ARG_ToggleRequired))
                {
                    splitName = arg.Key.Split(':');
                    if (splitName.Length > 1)
                    {
                        bool required = false;
                        if (arg.Value is bool)
                            required = (bool)arg.Value;
                        if (arg.Value is string)
                            required = bool.Parse(arg.Value as string);
                        _toggleReq.Add(splitName[1], required);
                    }
                }

            }
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            //Dependent Menu Items
            var dependentMenus = this.FindChildrenByType<IDependentMenuItem>().Select(x => x as IDependentMenuItem);
            bool allRequiredSet = true;
            // A required group fails if it has no list or fewer entries than its wanted count. For
            // example, count 2 with one toggle on sets AllRequiredFields to false.
            foreach (var req in _toggleReq)
            {
                if (req.Value)
                {
                    if (!_selectedToggles.ContainsKey(req.Key) || _selectedToggles[req.Key].Count < GetWantedToggleCount(req.Key))
                    {
                        allRequiredSet = false;
                        break;
                    }
                }
            }
            // Dependent items receive the flag on every update, so they follow selections as they
            // change.
            foreach (var menuItem in dependentMenus)
            {
                menuItem.AllRequiredFields = allRequiredSet;
            }

            //Normal Menus
            var menuItems = this.FindChildrenByType<ISelectableMenuItem>().Select(x => x as ISelectableMenuItem);
            //Waiting For Input
            if (ChoiceName == null && allRequiredSet)
            {
                // The loop does not stop at the first selected item, so with several selected the
                // last one visited is the recorded choice.
                foreach (var menu in menuItems)
                {
                    if (menu.Selected)
                    {
                        ChoiceName = menu.CommandName;
                        ChoiceMessage = menu.CommandMsg;
                        // Dispatches only while recording; later updates skip this branch until
                        // Clear resets ChoiceName.
                        if (BroadcastChoice && ChoiceMessage != null)
                            _engine.Disbatch(ChoiceMessage);
                        // Each group becomes one entry with names joined by semicolons, e.g.
                        // toggles "red" then "blue" give "red;blue".
                        Options = new Dictionary<string, string>();
                        foreach (var toggle in _selectedToggles)
                        {
                            Options.Add(toggle.Key, string.Join(";", toggle.Value));
                        }
                    }
                }
            }

        }

        protected int GetWantedToggleCount(string toggleGroup)
        {
            if (_toggleCounts.ContainsKey(toggleGroup))
                return _toggleCounts[toggleGroup];
            else
                return 1;
        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);
            // Messages lacking a sender or args are ignored; the sender's name is what gets stored
            // in a group.
            if (msgArgs.From != null && msgArgs.Args != null)
            {
                if (msgArgs.Title == "ToggledOn")
                {
                    selectToggle(msgArgs);
                }
                else if (msgArgs.Title == "ToggledOff")
                {
                    deselectToggle(msgArgs);
                }
            }

        }


        protected void selectToggle(MessageArgs msgArgs)
        {
            // The group comes from the message's "ToggleGroup" arg; the first message for a group
            // creates its list.
            string group = msgArgs.Args["ToggleGroup"] as string;
            if (!_selectedToggles.ContainsKey(group))
                _selectedToggles.Add(group, new List<string>());
            //Already Selected, do nothing
            if(_selectedToggles[group].Contains(msgArgs.From)){ }
            else if (_selectedToggles[group].Count == 0)
            {
                _selectedToggles[group].Add(msgArgs.From);
            }
            else
            {
                //Setup count for group
                int wantedCount;
                // Same default of 1 as GetWantedToggleCount.
                if (_toggleCounts.ContainsKey(group))
                    wantedCount = _toggleCounts[group];
                else
                    wantedCount = 1;
                //Add to list while under the count, otherwise deselect the oldest one.
                if (_selectedToggles[group].Count < wantedCount)
                {
                    _selectedToggles[group].Add(msgArgs.From);
                }
                else if (_selectedToggles[group].Count >= wantedCount)
                {
                    // At the limit, the oldest toggle is evicted and its child reset to Normal.
                    // For example, count 2 with [a, b] and c turned on gives [b, c], and a returns
                    // to Normal.
                    string deselect = _selectedToggles[group][0];
                    _selectedToggles[group].RemoveAt(0);
                    _selectedToggles[group].Add(msgArgs.From);
                    IToggleMenuItem toggle = FindChildByName(deselect) as IToggleMenuItem;
                    toggle.CurState = ToggleMenuItemState.Normal;
                }
            }
        }

        protected void deselectToggle(MessageArgs msgArgs)
        {
            string group = msgArgs.Args["ToggleGroup"] as string;
            if (!_selectedToggles.ContainsKey(group))
                _selectedToggles.Add(group, new List<string>());

            // Removing a name that is not in the list changes nothing.
            _selectedToggles[group].Remove(msgArgs.From);
        }


        /// <summary>
        /// Resets the recorded choice, deselects direct selectable children, returns every toggle
        /// child to Normal and empties the selections, so the next Update can record a new choice.
        /// </summary>
        public void Clear()
        {
            ChoiceName = null;
            ChoiceMessage = null;
            //Select Menus
            var buttonMenus = this._children.Where(c => c is ISelectableMenuItem).Select(c => c as ISelectableMenuItem);
            foreach (var menu in buttonMenus)
            {
                menu.Deselect();
            }

            //Toggle Menus
            var toggleMenus = this.FindChildrenByType<IToggleMenuItem>().Select(x => x as IToggleMenuItem);
            foreach (var toggle in toggleMenus)
            {
                toggle.CurState = ToggleMenuItemState.Normal;
            }
            _selectedToggles.Clear();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Dropping the choice means ChoiceName and ChoiceMessage read null after destruction.
            ChoiceMessage = null;
            ChoiceName = null;
        }

        #endregion
    }
}
