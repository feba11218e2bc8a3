using Evlalin.Main;
using System;
using System.Collections.Generic;

namespace Evlalin.Dialog
{
    /// <summary>
    /// An option for the next reply in a conversation
    /// </summary>
    public class DialogOption : IDialogOption
    {
        /// <summary>
        /// (string) A unique identifier for the source of this option
        /// </summary>
        public const string ARG_OptionID = "OptionID";

        /// <summary>
        /// (string) The text to show on the menu item
        /// </summary>
        public const string ARG_Text = "Text";

        /// <summary>
        /// A unique identifier for the source of this option
        /// </summary>
        public string OptionID { get; protected set; }

        /// <summary>
        /// The text to show on the menu item
        /// </summary>
        public string Text { get; protected set; }

        /// <summary>
        /// List of DataObjects, which should be empty always
        /// </summary>
        public List<IDataObject> Children { get; protected set; }

        /// <summary>
        /// Creates a new DialogOption DataObject
        /// </summary>
        /// <param name="args">A dictionary of arguments</param>
        /// <param name="layer">An IEvlalinLayer that handles communication between Configurable and its environment</param>
        public DialogOption(Dictionary<string, object> args, IEvlalinLayer layer)
        {
            // OptionID holds the ID of the dialog this option leads to, which is what Conversation
            // matches against IDialog.ID.
            Children = new List<IDataObject>();
            OptionID = Configurable.InitObject<string>(args, ARG_OptionID);
            Text = Configurable.InitObject<string>(args, ARG_Text);

            // Both values are required. A missing OptionID could never lead anywhere, and a null
            // Text would break the empty-Text list terminator used by CreateCmdWin.
            if (OptionID == null)
                throw new ArgumentNullException(string.Format("An {0} is required for a DialogOption", ARG_OptionID));
            // An empty Text passes this check and is read by CreateCmdWin as the end of the list.
            if (Text == null)
                throw new ArgumentNullException(string.Format("An {0} is required for a DialogOption", ARG_Text));
        }
    }
}
