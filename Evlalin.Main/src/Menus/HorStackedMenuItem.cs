using Evlalin;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.Menus
{
    /// <summary>
    /// A HorStackedMenuItem implements IMenuItem and is capable of being the root of the
    /// Menu tree.  A HorStackedMenuItem only worries about IMenuItems which feed it.
    /// 
    /// A HorStackedMenuItem stacks its children horizontally using the defualt '_spacing' property
    /// to determine the number of native pixels wide distance to place between each its children.
    /// 
    /// A HorStackedMenuItem calculates the height of each of its children when determining
    /// its total height.  The longest child determines its height.
    /// 
    /// A HorStackedMenuItem calculates the width of all its children when determining
    /// its totla width. The sum of each individual width of its children, with the spacing
    /// between them, determines the width of the HorStackedMenuItem.
    /// </summary>
    public class HorStackedMenuItem : GameObject, ISelectableMenuItem
    {
        //****************************************
        // Constants
        //****************************************
        public const int DEFAULT_Spacing = 5;
        /// <summary>
        /// By default we do no want to broadcast the 'CommandMsg' at time
        /// of selection.  We only generally want to broadcast this message
        /// when this object is bubbled up to the 'Game Layer'.
        /// 
        /// When this object is a child of another object, usually 
        /// it wants to do a local activity, (like change the menu
        /// or something else activity within its parent context) before
        /// it disbatches its message.
        /// </summary>
        public const bool DEFAULT_BroadcastMsg = false;

        public const string ARG_Spacing = "Spacing";
        public const string ARG_CommandName = "CommandName";
        public const string ARG_SelectedTexture = "SelectedTexture";
        public const string ARG_CommandMsg = "CommandMsg";
        public const string ARG_BroadcastMsg = "BroadcastMsg";
        //****************************************
        // Properties
        //****************************************
        public string CommandName { get; protected set; }

        public MessageArgs CommandMsg { get; protected set; }
        public bool Selected { get; protected set; }
        public bool JustSelected { get; protected set; }

        //****************************************
        // Attributes
        //****************************************
        private Rectangle _clickRec;
        private GameTime _lastTime;
        private int _spacing = DEFAULT_Spacing;
        private int _selectedDurationMs = 250;
        /// <summary>
        /// By default we do not want to broadcast the command
        /// mesasge.  In this case, we are child.  We want our parent
        /// to broadcast the message.  It may be that the child
        /// is a child of a child so the 'CommandMsg' will need to be
        /// bubbled up to the 'Game Layer' so the layer can update 
        /// itself to a new layer and load a new Menu.
        /// </summary>
        private bool _broadcastMsg = DEFAULT_BroadcastMsg;

        private Texture2D _selectedTexture = null;

        private TimeSpan _timeSelected = new TimeSpan();

        private bool _justSelected = true;

        //****************************************
        // Constructors
        //****************************************
        public HorStackedMenuItem(IEvlalinLayer layer) : base(layer) { }

        /// <summary>
        /// A child changes the combined width and height, so the click area is rebuilt each time
        /// one is added.
        /// </summary>
        public override void AddChild(IGameObject child)
        {
            base.AddChild(child);
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
        }

        //****************************************
        // Methods
        //****************************************
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            //Spacing can be setting using 'InitInt()' however if we want
            //a default value, 'Initialize()' needs to be overridden
            if (args.ContainsKey(ARG_Spacing) && args[ARG_Spacing] is int)
                _spacing = (int)args[ARG_Spacing];
            else
                _spacing = DEFAULT_Spacing;


            if (args.ContainsKey(ARG_CommandName) && args[ARG_CommandName] is string)
                CommandName = (string)args[ARG_CommandName];

            if (args.ContainsKey(ARG_CommandMsg) && args[ARG_CommandMsg] is MessageArgs)
                CommandMsg = (MessageArgs)args[ARG_CommandMsg];

            Configurable.InitBool(args, ARG_BroadcastMsg, ref _broadcastMsg);

            _selectedTexture = Configurable.InitTexture(args, ARG_SelectedTexture, _engine);
            // The click area is kept in screen coordinates, since Click tests it against the click
            // location. SetPosition rebuilds it once the final position is known.
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
        }

        public override void Click(ClickArgs eventArgs)
        {
            base.Click(eventArgs);
            // An item with no CommandName is never selected, even when the click lands inside its
            // area.
            if (CommandName != null && _clickRec.Contains(eventArgs.Location))
            {
                Select();
            }
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            //Capture GameTime so that the selection has a time limit
            _lastTime = updateArgs.GameTime;

            // Selection lasts more than _selectedDurationMs of game time. If selected at 10.000 s,
            // it is deselected by the first Update after 10.250 s.
            if (Selected && ((_lastTime.TotalGameTime - _timeSelected).TotalMilliseconds > _selectedDurationMs))
            {
                Deselect();
            }

            // Two-step handshake: JustSelected survives the first Update after Select and is
            // cleared by the second. Every Draw and reader between those two Updates sees it as
            // true. The else branch re-arms _justSelected for the next selection.
            if (_justSelected && JustSelected)
            {
                //After selecting, Draw will be called an indefite amount of times prior to 
                //updating again.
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

        public override void Draw(DrawArgs drawArgs)
        {
            // The selected texture fills the item's click area, at the item's own depth.
            if (_selectedTexture != null && Selected)
                drawArgs.SpriteBatch.Draw(_selectedTexture, _clickRec, null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Z);

            base.Draw(drawArgs);
        }

        public int GetHeight()
        {
            var h = 0;
            // Only IMenuItem children count. The tallest one sets the height, and with none the
            // height is 0.
            foreach(var c in _children.Where(c => c is IMenuItem).Select(c => c as IMenuItem))
            {
                if (c.GetHeight() > h) h = c.GetHeight();
            }
            return h;
        }

        public int GetWidth()
        {
            var w = 0;
            // The sum of the children's widths, with _spacing between each two of them.
            foreach(var c in _children.Where(c => c is IMenuItem).Select(c => c as IMenuItem))
            {
                w += c.GetWidth();
            }
            return w + _spacing * Math.Max(_children.Count(c => c is IMenuItem) - 1, 0);
        }


        /// <summary>
        /// Children are laid out left to right on the same y. Each one gets the width left after
        /// the previous children and their spacing. With x=10, avail 200, widths 40 and 60 and
        /// spacing 5, the first child goes at 10 with 200 and the second at 55 with 155.
        /// </summary>
        public void SetPosition(int x, int y, int availableWidth)
        {
            X = x;
            Y = y;

            var curX = x;
            var currAvailableWidth = availableWidth;

            for (var i = 0; i < _children.Count; i ++ )
            {
                // Children that are not IMenuItem are skipped and take up no horizontal space.
                if(_children[i] is IMenuItem){
                    var child = _children[i] as IMenuItem;
                    child.SetPosition(curX, y, currAvailableWidth);
                    //Get menu width and adjust for spacing
                    var width = child.GetWidth() + _spacing;
                    curX += width;
                    currAvailableWidth -= width;
                }
            }

            // The position has changed, so the click area is rebuilt in screen coordinates.
            _clickRec = _engine.ConvertNativeToScreen(new Rectangle(X, Y, GetWidth(), GetHeight()));
        }

        public void Select()
        {
            // While already selected, Select neither restarts the timer nor dispatches again. The
            // start time comes from the GameTime captured by the last Update.
            if (!Selected)
            {
                Selected = true;
                JustSelected = true;
                _timeSelected = _lastTime.TotalGameTime;
                // The message is dispatched only when broadcasting is on and a CommandMsg was
                // supplied.
                if(_broadcastMsg && CommandMsg != null)
                    _engine.Disbatch(CommandMsg);
            }
        }

        public void Deselect()
        {
            // JustSelected is left as it is; Update clears it on its own schedule.
            Selected = false;
        }
    }
}
