using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace Evlalin.Main.Configuration
{
    /// <summary>
    /// Is directly loaded by Config Files to allow the constructoin of new IGameObjects with their child objects.
    /// </summary>
    public class GameObjectConfig
    {
        /// <summary>
        /// The type of IGameObject to construct.
        /// </summary>
        public string ObjectType { get; set; }
        /// <summary>
        /// Arguments to pass to the created object, including JObject objects to be deserialized into CustomClass variables if available.
        /// </summary>
        public Dictionary<string, object> Args { get; set; }
        /// <summary>
        /// List of chlidren to add.
        /// </summary>
        public List<GameObjectConfig> Children { get; set; }

        /// <summary>
        /// Creates the object, it's children and returns it
        /// </summary>
        /// <param name="factory">The factory that will create the objects</param>
        /// <returns>An IGameObject that has all children specified in this config added after creation.</returns>
        public object CreateObject(IGameObjectFactory factory, IGameObject parent = null)
        {
            var objType = factory.GetRegisteredType(ObjectType);
            // Checked in order: a GameObject subclass first, then IDataObject, then IComponent. A
            // type matching several of these is built as the first one. Any other type throws.
            if (typeof(GameObject).GetTypeInfo().IsAssignableFrom(objType.GetTypeInfo()))
            {               
                var obj = factory.CreateObject( objType, Args);
                if (Children != null )
                {
                    foreach (var child in Children)
                    {
                        // Children are built with this object as parent so components can attach
                        // to it. Each result is routed by its runtime kind: game objects become
                        // children, data objects are attached, and components join Components.
                        var com = child.CreateObject(factory, obj);
                        if (com is IGameObject)
                            obj.AddChild(com as IGameObject);
                        else if (com is IDataObject)
                            obj.AddDataObject(com as IDataObject);
                        else if (com is IComponent)
                            obj.Components.Add(com as IComponent);
                    }
                }
                return obj;
            }
            else if (typeof(IDataObject).GetTypeInfo().IsAssignableFrom(objType.GetTypeInfo()))
            {
                var obj = factory.CreateDataObject(objType, Args);
                if (Children != null)
                {
                    foreach (var child in Children)
                    {
                        // Built with a null parent, so a component under a data object throws.
                        // Children that are not data objects are built and then dropped.
                        var com = child.CreateObject(factory, null);
                        if(com is IDataObject)
                            obj.Children.Add(com as IDataObject);
                    }
                }
                return obj;
            }
            else if (typeof(IComponent).GetTypeInfo().IsAssignableFrom(objType.GetTypeInfo()))
            {
                // A component needs an owning game object, so a component config at the top level
                // throws.
                if (parent == null)
                    throw new Exception("A top level Component? What?");
                var comp = factory.CreateComponent(objType, Args, parent);
                return comp;
            }
            else
                throw new Exception(string.Format("Tried to create a type that was not a IGameObject or IDataObject, {0}.", ObjectType));

        }
    }
}
