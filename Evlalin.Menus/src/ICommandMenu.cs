using Evlalin.Main;
using System.Collections.Generic;


namespace Evlalin.Menus
{
    /// <summary>
    /// Interface for objects that are containers for ISelectableMenuItem's.
    /// </summary>
    public interface ICommandMenu : IGameObject
    {
        /// <summary>
        /// Flag signaling that the selection should be sent to parent layer
        /// </summary>
        bool BroadcastChoice { get; set; }
        /// <summary>
        /// Returns the command that was selected on this menu.
        /// </summary>
        string ChoiceName { get; }
        /// <summary>
        /// Returns the message of the command that was selected on this menu.
        /// </summary>
        MessageArgs ChoiceMessage { get; }

        /// <summary>
        /// Dictionary of extended options for the ICommandMenu.  Created for multi-command menus.
        /// </summary>
        Dictionary<string, string> Options { get; }
    }
}
