/*
 * Builds game objects, data objects and components by reflection, and pools the game objects in
 * one list. CreateObject reuses an idle object of exactly the requested type whose Running is
 * false, or else constructs a new one, then runs SystemSetup and Initialize on it. On each engine
 * update, idle objects whose class lacks RecyclableAttribute are dropped from the list, so only
 * recyclable ones wait for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evlalin.Main
{
    public sealed class GameObjectFactory : IGameObjectFactory
    {
        #region Properties
        /// <summary>
        /// The list of objects created by this game factory.
        /// This is our central cache where we can reuse objects.
        /// And derefernece them to cleanup.
        /// </summary>
        private List<IGameObject> _objectList;
        private IEvlalinLayer _engine;
        /// <summary>
        /// List of types intialized.
        /// </summary>
        private List<Type> _discoveredTypes;
        #endregion
        /// <summary>
        /// Subscribing here makes pool pruning run on every engine update from construction on.
        /// </summary>
        public GameObjectFactory(IEvlalinLayer engine)
        {
            _engine = engine;
            _objectList = new List<IGameObject>();
            _discoveredTypes = new List<Type>();
            _engine.OnUpdate += Update;
        }
        public void RegisterTypes<T>()
        {
            // Adds every type defined in the assembly that contains T. Calling it again appends
            // the same types a second time, and lookups take the first match.
            IEnumerable<Type> types = typeof(T).GetTypeInfo().Assembly.DefinedTypes.Select(x => x.AsType());

            _discoveredTypes.AddRange(types);
        }
        public Type GetRegisteredType(string typeName)
        {
            // Matches on FullName, so a name given without its namespace is not found and the call
            // throws.
            Type t = _discoveredTypes.FirstOrDefault(x => x.FullName == typeName);
            if (t == null)
                throw new Exception(string.Format("GetRegisterType Searched for non registerd type '{0}'.", typeName));
            return t;
        }
        public bool IsRegisteredType(string typeName)
        {
            return _discoveredTypes.Any(x => x.FullName == typeName);
        }
        #region Creation
        public IGameObject CreateObject(string type, Dictionary<string, object> args)
        {
            // Resolves the name with Type.GetType rather than the registered list, so the runtime
            // itself must be able to resolve the name.
            Type t = Type.GetType(type);

            IGameObject obj = FindReusableObject(t);

            if (obj == null)
            {
                // The type needs a constructor that takes the engine, and the cast requires it to
                // derive from GameObject.
                obj = (GameObject)Activator.CreateInstance(t, _engine);
                _objectList.Add(obj);
            }
            // Setup sets Running, Enabled and Visible to true and hooks the engine events again,
            // then Initialize may override Enabled and Visible from args. Reversing the order
            // would discard Enabled=false or Visible=false.
            obj.SystemSetup();
            obj.Initialize(args);

            return obj;
        }
        public IGameObject CreateObject(Type type, Dictionary<string, object> args)
        {
            IGameObject obj = FindReusableObject(type);

            if (obj == null)
            {
               obj = (GameObject)Activator.CreateInstance(type, _engine);
               _objectList.Add(obj);
            }
            obj.SystemSetup();
            obj.Initialize(args);
            return obj;
        }
        
        private IGameObject FindReusableObject(Type type)
        {
            // An object becomes reusable once Destroy has set Running to false. The exact type
            // match means a subclass never stands in for its base type.
            var possibles = _objectList.Where(x => x.GetType() == type && !x.Running);

            return possibles.FirstOrDefault();
        }
        public IGameObject CreateObject<T>(Dictionary<string, object> args)
        {
            IGameObject obj = FindReusableObject(typeof(T));

            if (obj == null)
            {
                obj = (IGameObject)Activator.CreateInstance(typeof(T), _engine);
                _objectList.Add(obj);
            }
            obj.SystemSetup();
            obj.Initialize(args);

            return obj;
        }
        public IDataObject CreateDataObject(string type, Dictionary<string, object> args)
        {
            Type t = Type.GetType(type);
            // Data objects are not pooled. Their constructor takes the args first, then the
            // engine.
            return (IDataObject)Activator.CreateInstance(t, args, _engine);
        }
        public IDataObject CreateDataObject(Type type, Dictionary<string, object> args)
        {
            return (IDataObject)Activator.CreateInstance(type, args, _engine);
        }
        public IDataObject CreateDataObject<T>(Dictionary<string, object> args)
        {
            return (IDataObject)Activator.CreateInstance(typeof(T), args, _engine);
        }
        public IComponent CreateComponent(Type type, Dictionary<string, object> args, IGameObject gameObject)
        {
            // Needs a constructor that takes the engine and then the owning game object. The
            // factory keeps no reference to the result.
            var obj = ((IComponent)Activator.CreateInstance(type, _engine, gameObject));
            obj.Initialize(args);
            return obj;
        }
        public IComponent CreateComponent<T>(Dictionary<string, object> args, IGameObject gameObject)
        {
            var obj = ((IComponent)Activator.CreateInstance(typeof(T), _engine, gameObject));
            obj.Initialize(args);
            return obj;
        }
        #endregion
        #region Search
        public IGameObject FindGameObjectByName(string name)
        {
            return _objectList.FirstOrDefault(x => x.Name == name);
        }
        public IGameObject[] FindGameObjectsByType<T>()
        {
            // Exact type equality leaves out derived types, whereas FindComponentsOfType uses an
            // is test.
            return _objectList.Where(x => typeof(T) == x.GetType()).ToArray();
        }
        public IComponent[] FindComponentsOfType<T>()
        {
            return _objectList.SelectMany(x => x.Components.Where(c => c is T)).ToArray();
        }
        #endregion
        #region Component Setup
        public int GetPoolSize<T>()
        {
            return _objectList.Where(o => o.GetType() == typeof(T)).Count();
        }
        public void ResizeGameObjects()
        {
            var possibles = _objectList.Where(x => x.Running).ToArray();
            for (int i = 0; i < possibles.Length; i++)
            {
                possibles[i].Size();
            }
        }
        #endregion
        #region Destorys any objects no longer in use for memory management.
        public void Update(UpdateArgs updateArgs)
        {
            // Copying to an array first lets the loop remove items from _objectList. Example: a
            // destroyed non-recyclable object is gone after the next update, while a destroyed
            // recyclable one stays for CreateObject to reuse.
            var objs = _objectList.Where(x => !x.Running && !IsRecyclable(x)).ToArray();
            for (int i= objs.Length -1; i >= 0; i--)
            {
                _objectList.Remove(objs[i]);
            }
        }
        private bool IsRecyclable(IGameObject obj)
        {
            // CustomAttributes lists only the attributes declared on the class itself, so a marker
            // inherited from a base class is not counted.
            return obj.GetType().GetTypeInfo().CustomAttributes.Any(a => a.AttributeType == typeof(RecyclableAttribute));
        }
        #endregion
    }
}
