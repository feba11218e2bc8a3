using Evlalin.Main.RenderComponents;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Evlalin.Main.Configuration
{
    /// <summary>
    /// Describes one object to build and its nested children. CreateObject builds the whole tree
    /// depth-first.
    /// </summary>
    public class GameObjectConfig
    {
        public string ObjectType { get; set; } // can be Type.AssemblyQualifiedName or Type.FullName if legacy (not recommended)
        public Dictionary<string, object> Args { get; set; } // arguments to pass into the object type during construction
        /// <summary>
        /// When using a type T that is derived from GameObject, you can provide config objects in the child collection to 
        /// define a hierarchical parent-child relationship, which is good for defining IComponent types for a given GameObject.
        /// </summary>
        public List<GameObjectConfig> Children { get; set; } // children that will be added when the object is constructed

        public object CreateObject(IGameObjectFactory factory, IGameObject parent = null)
        {
            object reto = null;
            Type objectType = factory.GetRegisteredType(ObjectType);
            // Types are tested in the order game object, data object, component. A type matching
            // several is built as the first match.
            if (typeof(GameObject).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo()))
            {
                IGameObject gameObj = factory.CreateObject(objectType, Args);
                // check to see if this object has any children
                if (Children != null)
                {
                    foreach (GameObjectConfig child in Children)
                    {
                        // The new game object is passed as parent so child components can attach
                        // to it. Children of other kinds are silently dropped.
                        object returnedObj = child.CreateObject(factory, gameObj);

                        // add the returned object to whatever it belongs to.
                        if (returnedObj is IGameObject)
                            gameObj.AddChild(returnedObj as IGameObject);
                        else if (returnedObj is IDataObject)
                            gameObj.AddDataObject(returnedObj as IDataObject);
                        else if (returnedObj is IComponent)
                            gameObj.Components.Add(returnedObj as IComponent);
                    }
                }
                reto = gameObj as IGameObject;
            }
            else if (typeof(IDataObject).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo()))
            {
                IDataObject dataObj = factory.CreateDataObject(objectType, Args);
                // check to see if this object has any children
                if (Children != null)
                {
                    foreach (GameObjectConfig child in Children)
                    {
                        // No parent is passed here, so a component under a data object reaches the
                        // null-parent check and throws.
                        object returnedObj = child.CreateObject(factory);
                        // add the returned object to whatever it belongs to.
                        if (returnedObj is IDataObject)
                            dataObj.Children.Add(returnedObj as IDataObject);
                    }
                }
                reto = dataObj as IDataObject;
            }
            else if (typeof(IComponent).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo()))
            {
                // A component always needs an owning game object.
                if (parent == null)
                    throw new Exception("A top level Component? What?");
                IComponent comp = factory.CreateComponent(objectType, Args, parent);
                // IComponent does not have children, so we assume for now it has no childrend
                reto = comp;
            }
            else
                throw new Exception($"Tried to create a type that was not a IGameObject or IDataObject, {ObjectType}.");

            return reto;
        }
    }
}
