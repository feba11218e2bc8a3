using Evlalin.Main;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Dialog
{
    /// <summary>
    /// Dialog represents the actual text spoken by NPCs and the player
    /// </summary>
    public class Dialog : IDialog
    {
        /// <summary>
        /// (string) A unique identifier for this speech
        /// </summary>
        public const string ARG_ID = "ID";

        /// <summary>
        /// (string) Path to texture the image that go along with this dialog piece
        /// </summary>
        public const string ARG_PreferedImg = "PreferedImg";

        /// <summary>
        /// (double ms) Amount of time the read text should stay on the screen
        /// </summary>
        public const string ARG_DisplayTime = "DisplayTime";

        /// <summary>
        /// (string) Text to Read
        /// </summary>
        public const string ARG_Read = "Read";

        /// <summary>
        /// (double ms) Amount of time to delay before reading text
        /// </summary>
        public const string ARG_DelayBefore = "DelayBefore";

        /// <summary>
        /// (double ms) Amount of time to delay after reading text and displaying options
        /// </summary>
        public const string ARG_DelayAfter = "DelayAfter";

        /// <summary>
        /// (double ms) An option time limit in milliseconds.
        /// </summary>
        public const string ARG_OptionTimeLimit = "OptionTimeLimit";

        /// <summary>
        /// (bool) If true, this Dialog is the starting point for 
        /// the dialog system
        /// </summary>
        public const string ARG_IsEntryPoint = "IsEntryPoint";

        /// <summary>
        /// (string) The ID of the next dialog IF OptionTimeLimit runs out
        /// </summary>
        public const string ARG_NextDialogID = "NextDialogID";

        /// <summary>
        /// (string) The result to broadcast when this conversation ends if 
        /// this dialog occurs
        /// </summary>
        public const string ARG_Result = "Result";

        /// <summary>
        /// A unique identifier for this speech
        /// </summary>
        public string ID { get; protected set; }

        /// <summary>
        /// The texture of the image that should display with this dialog
        /// </summary>
        public string PreferedImg { get; protected set; }

        /// <summary>
        /// Amount of time in milliseconds the reading of this text should take
        /// </summary>
        public double DisplayTime { get; protected set; }

        /// <summary>
        /// Text spoken by an NPC
        /// </summary>
        public string Read { get; protected set; }

        /// <summary>
        /// Amount of time before NPC begins speaking
        /// </summary>
        public double DelayBefore { get; protected set; }

        /// <summary>
        /// Amount of time after NPC speaks to delay before moving on. Necessry if there
        /// are multiple NPCs taking turns speaking.
        /// </summary>
        public double DelayAfter { get; protected set; }

        /// <summary>
        /// An option time limit in milliseconds.
        /// </summary>
        public double OptionTimeLimit { get; protected set; }

        /// <summary>
        /// True if this dialog is the starting point for the dialog system
        /// </summary>
        public bool IsEntryPoint { get; protected set; }

        /// <summary>
        /// The ID of the next dialog IF OptionTimeLimit runs out
        /// </summary>
        public string NextDialogID { get; protected set; }

        /// <summary>
        /// The result to broadcast when this conversation ends if 
        /// this dialog occurs
        /// </summary>
        public string Result { get; protected set; }

        /// <summary>
        /// Returns all IDialogOptions that are children of this Dialog
        /// </summary>
        /// <returns>An array of IDialogOption objects</returns>
        public IDialogOption[] GetDialogOptions()
        {
            // Order follows Children. CreateCmdWin relies on this order both for menu layout and
            // for stopping at an empty Text.
            return Children.Where(x => x is IDialogOption)
                .Select(x => x as IDialogOption).ToArray();
        }

        /// <summary>
        /// List of DataObjects including IDialogOptions
        /// </summary>
        public List<IDataObject> Children { get; protected set; }

        /// <summary>
        /// Creates a new Dialog IDataObject. It also add IDialogOption child 
        /// objects that map potential Conversation flow.
        /// </summary>
        /// <param name="args">A dictionary of arguments</param>
        /// <param name="layer">An IEvlalinLayer that handles communication between Configurable and its environment</param>
        public Dialog(Dictionary<string, object> args, IEvlalinLayer layer)
        {
            // Children is created empty and options are added after construction. GetDialogOptions
            // returns an empty array until they are.
            Children = new List<IDataObject>();

            // ID is what Conversation matches option OptionIDs and NextDialogID against, so it
            // must be unique within a conversation.
            ID = Configurable.InitObject<string>(args, ARG_ID);
            PreferedImg = Configurable.InitString(ARG_PreferedImg, args);
            Result = Configurable.InitString(ARG_Result, args);

            // Each timing value is reset to 0 before it is read. A missing key therefore leaves 0,
            // which DialogManager treats as "skip this phase", not as an instant timeout.
            double time = 0;
            Configurable.InitDouble(args, ARG_DisplayTime, ref time);
            DisplayTime = time;
            Read = Configurable.InitObject<string>(args, ARG_Read);
            time = 0;
            Configurable.InitDouble(args, ARG_DelayBefore, ref time);
            DelayBefore = time;
            time = 0;
            Configurable.InitDouble(args, ARG_DelayAfter, ref time);
            DelayAfter = time;
            time = 0;
            // An OptionTimeLimit of 0 means the options menu is never shown, and the dialog goes
            // straight to NextDialogID.
            Configurable.InitDouble(args, ARG_OptionTimeLimit, ref time);
            OptionTimeLimit = time;
            // Only dialogs with IsEntryPoint true can start a conversation. If none is set,
            // GetNextDialog() throws.
            bool isEntryPoint = false;
            Configurable.InitBool(args, ARG_IsEntryPoint, ref isEntryPoint);
            IsEntryPoint = isEntryPoint;

            // A null NextDialogID on an untimed dialog, with no option chosen, ends the
            // conversation and broadcasts Result.
            NextDialogID = Configurable.InitObject<string>(args, ARG_NextDialogID);
        }
    }
}
