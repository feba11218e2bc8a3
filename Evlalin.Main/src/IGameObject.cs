/*
 * Contract for an object hosted by a layer: native-space position, size, depth and rotation,
 * visibility and enable flags, a parent with child objects, attached data objects and components,
 * and a destroy step with an OnDestroy event. Per-frame and event entry points come in pairs, a
 * System variant and a plain variant. TellFamily passes a message with the same fields as the
 * layer's Disbatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;


namespace Evlalin.Main
{
    /// <summary>
    /// An Object that exists in a EvlalinLayer that is mostly managed by its host.
    /// </summary>
    public interface IGameObject
    {
        bool Running { get; }

        bool DetachedFromParent {get; set;}
        event DestroyEvent OnDestroy;
        #region ObjProperties
        int X { get; set; }
        int Y { get; set; }
        float Z { get; set; }
        float Rotation { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        string Name { get; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        IGameObject Parent { get; }
        #endregion


        #region ObjectRelationships
        void AddChild(IGameObject child);
        void RemoveChild(IGameObject child);
        IDataObject[] GetDataObjects();
        void AddDataObject(IDataObject data);
        void RemoveDataObject(IDataObject data);
        IGameObject FindChildByName(string name);
        /// <summary>
        /// Returns IGameObject, so callers such as VerticalMultiCommandMenu cast each result to the
        /// requested type.
        /// </summary>
        List<IGameObject> FindChildrenByType<T>();
        IGameObject[] GetChildren();
        #endregion
        #region ObjectMethods
        List<IComponent> Components { get; }
        IEnumerable<IComponent> FindComponentByType<T>();
        #endregion

        void Initialize(Dictionary<string, object> args);

        void SystemSetup();
        void SystemDraw(DrawArgs drawArgs);
        void SystemUpdate(UpdateArgs updateArgs);
        void SystemClick(ClickArgs eventArgs);
        void SystemMessage(MessageArgs msgArgs);

        void Size();
        void Draw(DrawArgs drawArgs);
        void Update(UpdateArgs updateArgs);
        void Click(ClickArgs eventArgs);
        void Message(MessageArgs msgArgs);

        void TellFamily(MessageArgs msgArgs);
        void TellFamily(string from, string to, string title, Dictionary<string, object> args);


        void Destroy();


    }
}
