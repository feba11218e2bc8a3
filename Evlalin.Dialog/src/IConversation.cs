using Evlalin.Main;

namespace Evlalin.Dialog
{
    /// <summary>
    /// Wrapper for a group of IDialogs that track Child IDialogOptions as Parents 
    /// through the IDialog Key-ID
    /// </summary>
    public interface IConversation : IDataObject
    {
        /// <summary>
        /// This Conversation's name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// The texture of the image that should display with this conversation
        /// </summary>
        string PreferedImg { get; }

        /// <summary>
        /// Returns the first dialog item that has IsEntryPoint equal to true.
        /// </summary>
        /// <returns></returns>
        IDialog GetNextDialog();

        /// <summary>
        /// Returns a IDialog based on an IDialogOption where
        /// the ID of the IDialog is equal to the OptionID of the 
        /// IDialogOption
        /// </summary>
        /// <param name="dialog">The IDialogOption this Conversation should try to match Dialog IDs against</param>
        /// <returns>An IDialog that matched the OptionID of the given IDialogOption</returns>
        IDialog GetNextDialog(IDialogOption dialog = null);

        /// <summary>
        /// Returns a IDialog based on an IDialogID where
        /// the ID of the IDialog is equal to the dialogID passed
        /// in as a string
        /// </summary>
        /// <param name="dialogID">The string value of the ID of a IDialog object that resides in Children</param>
        /// <returns>An IDialog that matched the OptionID of the given IDialogOption</returns>
        IDialog GetNextDialog(string dialogID);
    }
}
