using System.Collections.Generic;
using System.Linq;
using Evlalin.Main.RenderComponents;

namespace Evlalin.Main
{
    /// <summary>
    /// Base for all objects inside evlalin.
    /// </summary>
    public class GameObject : IGameObject
    {
        #region Config Strings
        public const string ARG_X = "X";
        public const string ARG_Y = "Y";
        public const string ARG_ZLayer = "ZLayer";
        public const string ARG_Rotation = "Rotation";
        public const string ARG_Name = "Name";
        public const string ARG_Enabled = "Enabled";
        public const string ARG_Visible = "Visible";
        public const string ARG_Height = "Height";
        public const string ARG_Width = "Width";
        #endregion
        #region Properties
        /// <summary>
        /// Tells whether or not this object is currently running.
        /// </summary>
        public bool Running { get; protected set; }
        /// <summary>
        /// Used to let an object know that it was detached from its parent but is still
        /// in the same scene (e.g don't unload me if my parent gets unloaded).
        /// </summary>
        public bool DetachedFromParent { get; set; } = false;
        /// <summary>
        /// Raised once this object has been destroyed.
        /// </summary>
        public event DestroyEvent OnDestroy;
        /// <summary>
        /// The engine itself.
        /// </summary>
        protected IEvlalinLayer _engine;
        /// <summary>
        /// The x location.
        /// </summary>
        public int X { get; set; } = 0;
        /// <summary>
        /// The y location.
        /// </summary>
        public int Y { get ; set; } = 0;
        /// <summary>
        /// The z value is a layer for drawing order.
        /// </summary>
        public float Z { get; set; } = 0;
        /// <summary>
        /// The angle of this gameobject.
        /// </summary>
        public float Rotation { get; set; } = 0;
        /// <summary>
        /// The width of this object.
        /// </summary>
        private int _Width = 0;
        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
        }
        /// <summary>
        /// the height of this object.
        /// </summary>
        private int _Height = 0;
        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                _Height = value;
            }
        }
        /// <summary>
        /// reference to the parent object.
        /// </summary>
        public IGameObject Parent { get; internal set; } = null;
        /// <summary>
        /// The name of the object.
        /// </summary>
        public string Name { get; protected set; } = null;
        private bool _enabled = true;
        /// <summary>
        /// Setting this cascades the same value down to every child still attached, recursively,
        /// before storing it here; children flagged DetachedFromParent keep their own state.
        /// </summary>
        public virtual bool Enabled
        {
            get { return _enabled; }
            set { 
                // Checks the backing field so that a never-populated child list is not allocated
                // just to be walked.
                if(__children != null)
                {
                    foreach (GameObject obj in _children)
                        if (!obj.DetachedFromParent)
                            obj.Enabled = value;
                }
                _enabled = value; 
            }
        }
        private bool _visible = true;
        /// <summary>
        /// Cascades to attached children the same way Enabled does.
        /// </summary>
        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                if (__children != null)
                {
                    foreach (GameObject obj in _children)
                        if (!obj.DetachedFromParent)
                            obj.Visible = value;
                }
                _visible = value;
            }
        }
        /// <summary>
        /// List of Data Objects linked to this game object.
        /// </summary>
        private List<IDataObject> __dataObjects = null;
        /// <summary>
        /// Created lazily on first access, so an object that never gets data carries no list.
        /// </summary>
        protected List<IDataObject> _dataObjects {
            get {
                if (__dataObjects == null)
                    __dataObjects = new List<IDataObject>();
                return __dataObjects;
            }
            set { __dataObjects = value; }
        }
        /// <summary>
        /// List of child game objects.
        /// </summary>
        private List<IGameObject> __children = null;
        protected List<IGameObject> _children {
            get {
                if (__children == null)
                    __children = new List<IGameObject>();
                return __children;
            }
            set { __children = value; }
        }
        /// <summary>
        /// List of the components
        /// </summary>
        private List<IComponent> _components = null;
        public  List<IComponent> Components {
            get {
                if (_components == null)
                    _components = new List<IComponent>();
                return _components;
            }
        }

        /// <summary>
        /// Filters by runtime type, so a component matching several interfaces is returned by each
        /// query.
        /// </summary>
        public IEnumerable<IComponent> FindComponentByType<T>()
        {
            return Components.Where(x => x is T);
        }
        #endregion
        #region Constructors
        public GameObject(IEvlalinLayer engine)
        {
            _engine = engine;
            _children = new List<IGameObject>();
        }
        #endregion
        #region Data Objects
        /// <summary>
        /// Adds a new data object to this game object.
        /// </summary>
        public virtual void AddDataObject(IDataObject data)
        {
            _dataObjects.Add(data);
        }
        /// <summary>
        /// Removes a data object from this game object.
        /// </summary>
        public virtual void RemoveDataObject(IDataObject data)
        {
            _dataObjects.Remove(data);
        }
        /// <summary>
        /// Gets all the data objects associated to this game object.
        /// </summary>
        public virtual IDataObject[] GetDataObjects()
        {
            return _dataObjects.ToArray();
        }
        #endregion
        #region Parent/Children
        /// <summary>
        /// The child must be a GameObject, or the cast throws; the child is not removed from any
        /// previous parent's list.
        /// </summary>
        public virtual void AddChild(IGameObject child)
        {
            ((GameObject)child).Parent = this;
            _children.Add(child);
        }
        public virtual void RemoveChild(IGameObject child)
        {
            ((GameObject)child).Parent = null;
            _children.Remove(child);
        }
        /// <summary>
        /// Throws if called on an object with no parent.
        /// </summary>
        protected virtual void RemoveFromParent()
        {
            Parent.RemoveChild(this);
        }
        /// <returns>Children of this object.</returns>
        public virtual IGameObject[] GetChildren()
        {
            return _children.ToArray();
        }

        /// <summary>
        /// Depth-first: each child is checked, then its whole subtree, before the next sibling, so
        /// the first match in that order wins.
        /// </summary>
        public virtual IGameObject FindChildByName(string name)
        {
            if (__children != null)
            {
                foreach (var obj in _children)
                {
                    if (obj.Name == name)
                        return obj;

                    var o = obj.FindChildByName(name);
                    if (o != null)
                        return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects matches from the whole subtree, not just direct children.
        /// </summary>
        public virtual List<IGameObject> FindChildrenByType<T>()
        {
            var list = new List<IGameObject>();
            if (__children != null)
            {
                foreach (var obj in _children)
                {
                    if (obj is T)
                        list.Add(obj);

                    list.AddRange(obj.FindChildrenByType<T>());
                }
            }
            return list;
        }
        public virtual void EnableChildren()
        {
            foreach (var child in _children)
            {
                child.Enabled = true;
            }
        }
        public virtual void DisableChildren()
        {
            foreach (var child in _children)
            {
                child.Enabled = false;
            }
        }
        #endregion
        #region Messaging
        /// <summary>
        /// Climbs to the root of the tree first, so the message reaches every object in the family,
        /// including ancestors and siblings, not just this object's descendants.
        /// </summary>
        public void TellFamily(MessageArgs msgArgs)
        {
            IGameObject head = this;
            while (head.Parent != null)
                head = head.Parent;

            head.SystemMessage(msgArgs);

            TellChildren(head, msgArgs);
        }
        /// <summary>
        /// Recursive walk; each object's SystemMessage drops the message when that object is
        /// disabled, but its children are still visited.
        /// </summary>
        protected void TellChildren(IGameObject obj, MessageArgs msg)
        {
            var children = obj.GetChildren();
            foreach (var child in children)
            {
                child.SystemMessage(msg);
                TellChildren(child, msg);
            }
        }
        public void TellFamily(string from, string to, string title, Dictionary<string, object> args)
        {
            var msg = new MessageArgs()
            {
                From = from,
                To = to,
                Title = title,
                Args = args
            };
            TellFamily(msg);
        }
        #endregion
        #region System Variants for building the game logic.
        /// <summary>
        /// Keys that are missing or of an unexpected type leave the current value untouched; a
        /// string value that fails to parse throws.
        /// </summary>
        public virtual void Initialize(Dictionary<string, object> args)
        {
            if (args == null)
                return;

            // Initialize Values
            if (args.ContainsKey(ARG_ZLayer) && args[ARG_ZLayer] is float)
                Z = (float)args[ARG_ZLayer];
            else if (args.ContainsKey(ARG_ZLayer) && args[ARG_ZLayer] is string)
                Z = float.Parse(args[ARG_ZLayer] as string);

            Configurable.InitInt(args, ARG_Height, ref _Height);
            Configurable.InitInt(args, ARG_Width, ref _Width);

            int coordinate = 0;
            // A temporary is used because a property cannot be passed by ref; X falls back to 0
            // when the key is absent.
            Configurable.InitInt(args, ARG_X, ref coordinate);
            X = coordinate;
            coordinate = 0;
            Configurable.InitInt(args, ARG_Y, ref coordinate);
            Y = coordinate;

            float rotation = 0;
            Configurable.InitFloat(args, ARG_Rotation, ref rotation);
            Rotation = rotation;

            if (args.ContainsKey(ARG_Name) && args[ARG_Name] is string)
                Name = args[ARG_Name] as string;

            // Enabled and Visible are set through their properties here, so the value also
            // cascades to attached children.
            if (args.ContainsKey(ARG_Enabled) && args[ARG_Enabled] is bool)
                Enabled = (bool)args[ARG_Enabled];
            else if (args.ContainsKey(ARG_Enabled) && args[ARG_Enabled] is string)
                Enabled = bool.Parse(args[ARG_Enabled] as string);

            if (args.ContainsKey(ARG_Visible) && args[ARG_Visible] is bool)
                Visible = (bool)args[ARG_Visible];
            else if (args.ContainsKey(ARG_Visible) && args[ARG_Visible] is string)
                Visible = bool.Parse(args[ARG_Visible] as string);

        }
        /// <summary>
        /// This function is called to setup the objects events.
        /// </summary>
        public virtual void SystemSetup()
        {
            _engine.OnDraw += SystemDraw;
            _engine.OnClick += SystemClick;
            _engine.OnUpdate += SystemUpdate;
            _engine.OnMessage += SystemMessage;
            Running = true;
            Enabled = true;
            Visible = true;
            DetachedFromParent = false;
        }
        /// <summary>
        /// Drawing requires both Enabled and Visible; update, click and message handling need only
        /// Enabled.
        /// </summary>
        public void SystemDraw(DrawArgs drawArgs)
        {
            if (Enabled && Visible)
                Draw(drawArgs);
        }
        public void SystemUpdate(UpdateArgs updateArgs)
        {
            if (Enabled)
                Update(updateArgs);
        }
        public void SystemClick(ClickArgs eventArgs)
        {
            if (Enabled)
                Click(eventArgs);
        }
        public void SystemMessage(MessageArgs msgArgs)
        {
            if (Enabled)
                Message(msgArgs);
        }
        /// <summary>
        /// This function is called when the resolution changes and objects need to resize.
        /// </summary>
        public virtual void Size()
        {

        }
        /// <summary>
        /// Handles basic object drawing.
        /// </summary>
        /// <param name="drawArgs"></param>
        public virtual void Draw(DrawArgs drawArgs)
        {
            IEnumerable<IComponent> children = this.FindComponentByType<IRenderComponent>();
            foreach (var child in children)
                    ((IRenderComponent)child).Draw(drawArgs);
        }
        /// <summary>
        /// Handles basic object updates.
        /// </summary>
        /// <param name="updateArgs"></param>
        public virtual void Update(UpdateArgs updateArgs)
        {
            // Matches every component, so all of them are updated, including render components.
            IEnumerable<IComponent> children = this.FindComponentByType<IComponent>();
            foreach (var child in children)
                child.Update(updateArgs);
        }
        /// <summary>
        /// Handles basic object click events..
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void Click(ClickArgs eventArgs)
        {
            
        }
        /// <summary>
        /// Handles event messages that traverse from objects tree..
        /// </summary>
        /// <param name="msgArgs"></param>
        public virtual void Message(MessageArgs msgArgs)
        {

        }
        /// <summary>
        /// Destorys this object.
        /// </summary>
        public virtual void Destroy()
        {
            foreach (GameObject child in _children)
                child.Destroy();
            // After this, the lazy getter hands back a fresh empty list, so a reused object starts
            // with no children.
            _children = null;
            _engine.OnDraw -= SystemDraw;
            _engine.OnClick -= SystemClick;
            _engine.OnUpdate -= SystemUpdate;
            _engine.OnMessage -= SystemMessage;
            Running = false;
            OnDestroy?.Invoke();
        }
        #endregion
        
      
    }
}
