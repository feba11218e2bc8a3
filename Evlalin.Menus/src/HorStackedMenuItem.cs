/*
 * Lays out child menu items left to right in one row and treats the whole row as a single
 * selectable item. SetPosition places each IMenuItem child with a fixed gap and recomputes a
 * screen-space click rectangle covering the row. GetWidth and GetHeight report the row's total
 * width and its tallest child. A Click inside that rectangle selects the row when a CommandName is
 * set, optionally dispatching CommandMsg. Update deselects the row after a short span of game time
 * and clears JustSelected one update later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Evlalin.Main;


namespace Evlalin.Menus
{
    public class HorStackedMenuItem : GameObject, ISelectableMenuItem
    {

        /// <summary>
        /// Screen-space rectangle built from X, Y and the row size. It is recomputed whenever
        /// children or position change.
        /// </summary>
        Rectangle _clickRec;

        public const int DEFAULT_Spacing = 5;
        public const bool DEFAULT_BroadcastMsg = false;

        public const string ARG_Spacing = "Spacing";
        public const string ARG_CommandName = "CommandName";
        public const string ARG_SelectedTexture = "SelectedTexture";
        public const string ARG_CommandMsg = "CommandMsg";
        public const string ARG_BroadcastMsg = "BroadcastMsg";

        int _spacing = DEFAULT_Spacing;
        /// <summary>
        /// Selected lasts this many milliseconds of game time before Update deselects it.
        /// </summary>
        int _selectedDurationMs = 250;
        bool _broadcastMsg = false;

        public string CommandName { get; protected set; }
        public MessageArgs CommandMsg { get; protected set; }

        Texture2D _selectedTexture = null;
        TimeSpan _timeSelected = new TimeSpan();
        /// <summary>
        /// Helper for the two-step reset of JustSelected in Update.
        /// </summary>
        bool _justSelected = true;
        /// <summary>
        /// Latest GameTime seen by Update. Select stamps the selection time from it, so Update must
        /// have run at least once before Select.
        /// </summary>
        GameTime _lastTime;

        public bool Selected { get; protected set; }
        public bool JustSelected { get; protected set; }

        public HorStackedMenuItem(IEvlalinLayer layer) : base(layer) { }

        public override void AddChild(IGameObject child)
        {
            base.AddChild(child);
            // The click rectangle is kept in screen space, as Initialize and SetPosition keep it.
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);


            // Spacing is accepted only as an int; any other value reverts to the default of 5.
            if (args.ContainsKey(ARG_Spacing) && args[ARG_Spacing] is int)
                _spacing = (args[ARG_Spacing] as int?).Value;
            else
                _spacing = DEFAULT_Spacing;

            if (args.ContainsKey(ARG_CommandName) && args[ARG_CommandName] is string)
                CommandName = args[ARG_CommandName] as string;
            if (args.ContainsKey(ARG_CommandMsg) && args[ARG_CommandMsg] is MessageArgs)
                CommandMsg = args[ARG_CommandMsg] as MessageArgs;
            args.InitBool(ARG_BroadcastMsg, ref _broadcastMsg);

            _selectedTexture = InitTexture(args, ARG_SelectedTexture, base._engine);

            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y
                       , GetWidth(), GetHeight()));
        }

        public override void Click(ClickArgs eventArgs)
        {
            base.Click(eventArgs);

            // Without a CommandName, clicks never select the row.
            if (CommandName != null && _clickRec.Contains(eventArgs.Location))
            {
                Select();
            }
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            _lastTime = updateArgs.GameTime;

            // Example: a row selected at 10.000 s of total game time is deselected by the first
            // Update after 10.250 s.
            if (Selected && (_lastTime.TotalGameTime - _timeSelected).TotalMilliseconds > _selectedDurationMs)
            {
                this.Deselect();
            }

            // After Select sets JustSelected, the next Update only clears _justSelected, and the
            // one after that resets JustSelected. JustSelected therefore stays true for one whole
            // update after the selection. While JustSelected is false, the helper is simply
            // re-armed.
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

        /// <summary>
        /// Height of the tallest IMenuItem child, or 0 when there are none. Children that are not
        /// IMenuItem are ignored.
        /// </summary>
        public int GetHeight()
        {
            int height = 0;
            IEnumerable<IMenuItem> stackedItems =
                from c in _children where c is IMenuItem select c as IMenuItem;

            foreach (IMenuItem item in stackedItems)
            {
                if (item.GetHeight() > height) height = item.GetHeight();
            }
            return height;
        }

        public int GetWidth()
        {
            int width = 0;
            IEnumerable<IMenuItem> stackedItems =
                 from c in _children where c is IMenuItem select c as IMenuItem;

            foreach (IMenuItem item in stackedItems)
            {
                width += item.GetWidth();
            }

            // The spacing between each two children is part of the row.
            return width + _spacing * Math.Max(stackedItems.Count() - 1, 0);
        }

        public void SetPosition(int x, int y, int availableWidth)
        {



            this.X = x;
            this.Y = y;


            // Example: x 100, available width 300, spacing 5 and children 40 and 60 wide. The
            // first child is placed at 100 with 300 available, the second at 145 with 255.
            int newX = x;
            int remainingWidth = availableWidth;

            for (int i = 0; i < _children.Count; i++)
            {
                if (_children[i] is IMenuItem)
                {
                    IMenuItem item = _children[i] as IMenuItem;
                    item.SetPosition(newX, y, remainingWidth);
                    int itemOccupiedWidth = item.GetWidth() + _spacing;
                    newX += itemOccupiedWidth;
                    remainingWidth -= itemOccupiedWidth;
                }
            }
            // The click rectangle spans the children and the gaps between them.
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y
                       , GetWidth(), GetHeight()));
        }

        public void Select()
        {
            // The guard allows one dispatch per selection, so a second click within the selected
            // period does nothing.
            if (!Selected)
            {
                Selected = true;
                JustSelected = true;
                _timeSelected = _lastTime.TotalGameTime;

                if (_broadcastMsg && CommandMsg != null) _engine.Disbatch(CommandMsg);
            }
        }

        public void Deselect()
        {
            this.Selected = false;
        }
    }
}
