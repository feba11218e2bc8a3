using Evlalin.Main;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Dialog
{
    /// <summary>
    /// Dialogs and options are kept flat in Children and linked only by ID, so a dialog has no
    /// parent pointer and lookups scan the whole list on every call.
    /// </summary>
    public class Conversation : IConversation
    {
        /// <summary>
        /// (string) Name of Conversation, 
        /// Default = "Conversation"
        /// </summary>
        public const string ARG_Name = "Name";

        /// <summary>
        /// (string) Path to texture the image that goes along with this conversation
        /// Default = null
        /// </summary>
        public const string ARG_PreferedImg = "PreferedImg";

        /// <summary>
        /// This Conversation's name
        /// </summary>
        public string Name { get; protected set; }
        /// <summary>
        /// The texture of the image that should display with this conversation
        /// </summary>
        public string PreferedImg { get; protected set; }

        /// <summary>
        /// A collection of children DataObjects including IDialogs
        /// and IDialogOptions
        /// </summary>
        public List<IDataObject> Children { get; protected set; }

        /// <summary>
        /// Creates a new Conversation Object.
        /// Conversation Objects group together a tree like 
        /// structure of IDialogs. The structure is determined
        /// by the Children and IsEntryPoint properties of the 
        /// IDialog. The Dialogs do not have a reference to
        /// their parent but are matched to parents thru the Option-ID.
        /// </summary>
        /// <param name="args">A dictionary of arguments</param>
        /// <param name="layer">An IEvlalinLayer that handles communication between Configurable and its environment</param>
        public Conversation(Dictionary<string, object> args, IEvlalinLayer layer)
        {
            // Children starts empty here and is filled elsewhere. Until it is, every GetNextDialog
            // overload that needs an entry point throws.
            Children = new List<IDataObject>();
            // InitObject is used for Name while PreferedImg goes through InitString. Name has no
            // fallback of its own in this constructor.
            Name = Configurable.InitObject<string>(args, ARG_Name);
            PreferedImg = Configurable.InitString(ARG_PreferedImg, args);
        }

        /// <summary>
        /// Returns an IDialog based on an IDialogOption where
        /// the ID of the IDialog is equal to the OptionID of the 
        /// IDialogOption
        /// </summary>
        /// <param name="option">The IDialogOption this Conversation should try to match Dialog IDs against</param>
        /// <returns>An IDialog that matched the OptionID of the given IDialogOption</returns>
        public IDialog GetNextDialog(IDialogOption option = null)
        {
            // The option overload follows a chosen reply: the dialog whose ID equals the option's
            // OptionID comes next.
            IDialog dialog = null;
            IEnumerable<IDialog> dialogs = Children.Where(x => x is IDialog)
                .Select(x => x as IDialog);

            // A null option means "start over", so the entry point is returned and its absence is
            // an error rather than a null result.
            if (option == null)
            {
                dialog = dialogs.FirstOrDefault(x => x.IsEntryPoint);

                if (dialog == null)
                    throw new Exception(string.Format("Convetsation {0} doesn't have a Entry Point", Name));
            }
            else
                dialog = dialogs.FirstOrDefault(x => x.ID == option.OptionID);

            return dialog;
        }

        /// <summary>
        /// Returns an IDialog based on an IDialogOption where
        /// the ID of the IDialog is equal to the OptionID of the 
        /// IDialogOption
        /// </summary>
        /// <param name="dialogID">The string value of the ID of a IDialog object that resides in Children</param>
        /// <returns>An IDialog that matched the OptionID of the given IDialogOption</returns>
        public IDialog GetNextDialog(string dialogID)
        {
            // Same rules as the option overload, keyed on a raw ID. This path is used when a
            // timed-out dialog falls through to NextDialogID.
            IDialog dialog = null;
            IEnumerable<IDialog> dialogs = Children.Where(x => x is IDialog)
                .Select(x => x as IDialog);

            // When two dialogs share an ID or both set IsEntryPoint, the first one in Children
            // wins.
            if (dialogID == null)
            {
                dialog = dialogs.FirstOrDefault(x => x.IsEntryPoint);

                if (dialog == null)
                    throw new Exception(string.Format("Convetsation {0} doesn't have a Entry Point", Name));
            }
            else
                dialog = dialogs.FirstOrDefault(x => x.ID == dialogID);

            return dialog;
        }

        /// <summary>
        /// If this dialog has an entry point, this will return it, else
        /// an exception will be thrown
        /// </summary>
        /// <returns>An IDialog that represents the entry point</returns>
        public IDialog GetNextDialog()
        {
            // Calling GetNextDialog() with no argument binds to this overload, not to the option
            // overload's default, so a conversation start always lands here.
            IDialog dialog = null;
            IEnumerable<IDialog> dialogs = Children.Where(x => x is IDialog)
                .Select(x => x as IDialog);
            
            dialog = dialogs.FirstOrDefault(x => x.IsEntryPoint);

            if (dialog == null)
                throw new Exception(string.Format("Convetsation {0} doesn't have a Entry Point", Name));

            return dialog;
        }
    }
}
