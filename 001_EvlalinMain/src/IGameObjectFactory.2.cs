using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Evlalin.Main
{
    /// <summary>
    /// Third party implementors should be able to add new objects, new assets,new file
    /// systems to the factory.  They should be able to retrieve new GameObjects. 
    /// </summary>
    public interface IGameObjectFactory
    {
        /// <summary>
        /// registers a type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        void RegisterTypes<T>();

        /// <summary>
        /// returns registered type
        /// </summary>
        /// <param name="typeName">strng representation of the registered type</param>
        System.Type GetRegisteredType(string typeName);

        /// <summary>
        /// Checks to see if this is a registered types
        /// </summary>
        /// <param name="typeName">string nasme</param>
        /// <returns></returns>
        bool IsRegisteredType(string typeName);

        /// <summary>
        /// Objects can be created by generic type, by registered type name or by Type; the string
        /// forms rely on the type being registered first with RegisterTypes.
        /// </summary>
        IGameObject CreateObject<T>(Dictionary<string, object> args);
        IGameObject CreateObject(string type, Dictionary<string, object> args);
        IGameObject CreateObject(System.Type type, Dictionary<string, object> args);
        /// <summary>
        /// Data objects and components follow the same three creation routes as game objects.
        /// </summary>
        IDataObject CreateDataObject(string type, Dictionary<string, object> args);
        IDataObject CreateDataObject<T>(Dictionary<string, object> args);
        IDataObject CreateDataObject(System.Type type, Dictionary<string, object> args);
        /// <summary>
        /// A component is created already bound to its owning game object, matching
        /// IComponent.GameObject.
        /// </summary>
        IComponent CreateComponent(System.Type type, Dictionary<string, object> args, IGameObject gameObject);
        IComponent CreateComponent<T>(Dictionary<string, object> args, IGameObject gameObject);
        /// <summary>
        /// Lookups run across everything the factory has created, not one subtree.
        /// </summary>
        IGameObject FindGameObjectByName(string name);
        IGameObject[] FindGameObjectsByType<T>();
        /// <summary>
        /// Resizes every created object, for use after a change of screen size.
        /// </summary>
        void ResizeGameObjects();
        /// <summary>
        /// Reports how many pooled instances of a type are held.
        /// </summary>
        int GetPoolSize<T>();
        void Update(UpdateArgs updateArgs);
    }
}
