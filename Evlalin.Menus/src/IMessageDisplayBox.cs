using Evlalin.Main;

namespace Evlalin.Menus
{
    /// <summary>
    /// Interface for a box that displays messages
    /// </summary>
    public interface IMessageDisplayBox : IGameObject
    {
        /// <summary>
        /// Interface function to send a message to this box
        /// </summary>
        /// <param name="msg">The message to display</param>
        void SendMessage(string msg);

        /// <summary>
        /// Removes every message currently shown in the box.
        /// </summary>
        void ClearMessages();
    }
}
