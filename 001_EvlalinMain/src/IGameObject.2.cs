using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using System.Linq.Expressions;

namespace Evlalin.Main
{
    public interface IGameObject
    {
        /// <summary>
        /// Running is read-only here; only the implementation changes it.
        /// </summary>
        bool Running { get; }
        /// <summary>
        /// Settable so an object can be marked as detached from its parent without removing it.
        /// </summary>
        bool DetachedFromParent { get; set; }
        // Reading from the config file
        int X { get; set; }
        int Y { get; set; }

        //Z Depth
        float Z { get; set; }

        //Rotation of Sprite
        float Rotation { get; set; }

        // Reading from the config file
        int Width { get; set; }
        int Height { get; set; }

        // Reading from the config file
        string Name { get; }

        // Reading from the config file
        bool Enabled { get; set; }

        // Reading from the config file
        bool Visible { get; set; }

         /// <summary>
         /// Read-only; the parent is set through AddChild on the parent, not assigned directly.
         /// </summary>
         IGameObject Parent { get; }

        void AddChild(IGameObject child);
        void RemoveChild(IGameObject child);
        void AddDataObject(IDataObject data);
        void RemoveDataObject(IDataObject data);
        IDataObject[] GetDataObjects();
        IGameObject FindChildByName(string name);
        List<IGameObject> FindChildrenByType<T>();
        IGameObject[] GetChildren();
        /// <summary>
        /// Components are exposed as a live list, so callers can add or remove them directly.
        /// </summary>
        List<IComponent> Components { get; }
        IEnumerable<IComponent> FindComponentByType<T>();
        void Initialize(Dictionary<string, object> args);
        /// <summary>
        /// The System methods are the engine-facing entry points; Draw, Update, Click and Message
        /// are the per-object hooks.
        /// </summary>
        void SystemSetup();
        void SystemDraw(DrawArgs drawArgs);
        void SystemUpdate(UpdateArgs updateArgs);
        void SystemClick(ClickArgs eventArgs);
        void SystemMessage(MessageArgs msgArgs);
        /// <summary>
        /// Takes no arguments, so sizing must use state the object already holds.
        /// </summary>
        void Size();
        void Draw(DrawArgs drawArgs);
        void Update(UpdateArgs updateArgs);
        void Click(ClickArgs eventArgs);
        void Message(MessageArgs msgArgs);
        /// <summary>
        /// Two forms of one message: prebuilt MessageArgs, or the parts from which it is built.
        /// </summary>
        void TellFamily(MessageArgs msgArgs);
        void TellFamily(string from, string to, string title, Dictionary<string,object> args);
        /// <summary>
        /// Destroy has no return value, so callers cannot tell whether teardown succeeded.
        /// </summary>
        void Destroy();
    }
}
