/*
 * Runs an IConversation as a per-frame state machine that shows each dialog's text and collects
 * the player's reply. Initialize stores the conversation source and the menu arguments, and it
 * must run first. A Message titled StartConversation, or a direct StartConversation call, then
 * picks the entry dialog and sets the running flag. Each Update moves the current dialog through
 * DelayBefore, Displaying, WaitingForResponse and DelayAfter, timing each phase against game time.
 * After the last phase it looks up the next dialog from the chosen option or NextDialogID, or it
 * ends through StopConversation; each step is broadcast through _engine.Disbatch.
 */
using Evlalin.Main;
using Evlalin.Main.Menus;
using Evlalin.Main.Menus.CommandMenus;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Dialog
{
    /// <summary>
    /// The order in which Update moves one dialog through its phases; after DelayAfter the cycle
    /// returns to DelayBefore for the next dialog.
    /// </summary>
    public enum DialogState { DelayBefore, Displaying, WaitingForResponse, DelayAfter };

    /// <summary>
    /// DialogManager handles controlling the execution of an IConversation object
    /// </summary>
    public class DialogManager : GameObject, IDialogManager
    {
        /// <summary>
        /// The GameTime from the latest Update call; every elapsed-time check in the state machine
        /// reads it.
        /// </summary>
        private GameTime _curTime = null;

        /// <summary>
        /// Title of message broadcasted when conversation starts
        /// </summary>
        public const string MSG_TITLE_Start = "StartConversation";
        /// <summary>
        /// Title of msg broadcasted when any dialog icon has an option timeout 
        /// </summary>
        public const string MSG_TITLE_OptionTime = "OptionTimeRemaining";
        /// <summary>
        /// Name of msg Argument holding the time remaining on an active option timer
        /// </summary>
        public const string MSG_ARG_TimeRemaining = "TimeRemaining";

        /// <summary>
        /// (string) Name of the conversation object to initiate dialog
        /// </summary>
        public const string ARG_Conversation = "Conversation";

        /// <summary>
        /// (string) Name of config of the conversation object to initiate dialog
        /// </summary>
        public const string ARG_ConversationConfig = "ConversationConfig";

        /// <summary>
        /// (string) An sfx sound to play for non-time related options
        /// </summary>
        public const string ARG_BtnSfx = "SFX:Btn";

        /// <summary>
        /// (Dictionary) Arguments used to create the message display box.
        /// </summary>
        public const string ARG_ReadMsgBoxArgs = "ReadMsgBoxArgs";

        /// <summary>
        /// (Dictionary) Arguments used to create the command menu.
        /// </summary>
        public const string ARG_CmdWinArgs = "CmdWinArgs";

        /// <summary>
        /// True if there is an active conversation going on
        /// </summary>
        public bool IsDialogRunning { get; protected set; }

        ////Used To Control Dialog Display
        private IConversation _conversation = null;
        /// <summary>
        /// The dialog being played; when a next-dialog lookup finds no match this becomes null, and
        /// the next Update ends the run.
        /// </summary>
        private IDialog _curDialog = null;
        /// <summary>
        /// The option that matched the player's menu choice; DelayAfter prefers it over
        /// _selectedNext when picking the next dialog.
        /// </summary>
        private IDialogOption _selectedOption = null;
        /// <summary>
        /// The NextDialogID to follow when the option timer expires or the dialog has no menu; when
        /// both this and _selectedOption are null, DelayAfter ends the conversation.
        /// </summary>
        private String _selectedNext = null;
        /// <summary>
        /// The game time at which the current timed phase began; while it is null the lifted
        /// subtraction yields null, so every "elapsed &gt; limit" test is false.
        /// </summary>
        private TimeSpan? _timerStart = null;
        /// <summary>
        /// The phase Update runs next for _curDialog.
        /// </summary>
        private DialogState _curState = DialogState.DelayBefore;
        /// <summary>
        /// True means the current phase's entry step has not run yet; each phase runs its entry
        /// step once, clears this flag, and then polls its timer on later frames.
        /// </summary>
        private bool _justChangedState = true;

        //Used to define and create additional menus needed
        private string _menuSfx = null;
        /// <summary>
        /// Used only when no IMessageDisplayBox child exists at StartConversation.
        /// </summary>
        private Dictionary<string, object> _readMsgBoxArgs = null;
        /// <summary>
        /// Besides building the menu, this dictionary must hold a "SpriteFontName" entry, because
        /// CreateCmdWin indexes that key directly for every option item.
        /// </summary>
        private Dictionary<string, object> _cmdWinArgs = null;

        //Used to trigger timelimit broadcast notfications. These will only
        //run when the remaining time changes and allow an user a chance to show 
        //the time remaining on the display
        private int? lastTimeBroadcast = null;

        /// <summary>
        /// A in-game display that can show text messages and images
        /// </summary>
        private IMessageDisplayBox _msgWin = null;

        /// <summary>
        /// Menu that displays possible responses to dialog
        /// </summary>
        private ICommandMenu _cmdWin = null;

        /// <summary>
        /// Creates a new DialogManager
        /// </summary>
        /// <param name="layer">An IEvlalinLayer that handles communication between Configurable and its environment</param>
        public DialogManager(IEvlalinLayer layer)
            : base(layer)
        {

        }

        /// <summary>
        /// Setup the DialogManager
        /// </summary>
        /// <param name="args">A dictionary of arguments</param>
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            IsDialogRunning = false;

            // When both conversation keys are given, the config-name lookup below runs second and
            // replaces this value.
            if (args.ContainsKey(ARG_Conversation) && args[ARG_Conversation] is IConversation)
                _conversation = args[ARG_Conversation] as IConversation;

            // If the object found is not an IConversation, the as-cast leaves _conversation null,
            // and a later start message must then supply one.
            if (args.ContainsKey(ARG_ConversationConfig) && args[ARG_ConversationConfig] is string)
                _conversation = _engine.GetObjectByConfigName(args[ARG_ConversationConfig] as string) as IConversation;

            _readMsgBoxArgs = Configurable.InitObject<Dictionary<string, object>>(args, ARG_ReadMsgBoxArgs);
            _cmdWinArgs = Configurable.InitObject<Dictionary<string, object>>(args, ARG_CmdWinArgs);

            if (args.ContainsKey(ARG_BtnSfx) && args[ARG_BtnSfx] is string)
                _menuSfx = args[ARG_BtnSfx] as string;

            // The command window cannot be built without these arguments, so a null value stops
            // setup here.
            if (_cmdWinArgs == null)
                throw new ArgumentNullException("DialogManager did not receive any arguments for creating a cmd window.");
        }

        /// <summary>
        /// Update current DialogManager
        /// </summary>
        /// <param name="updateArgs"></param>
        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            _curTime = updateArgs.GameTime;

            if (IsDialogRunning)
            {
                // When a lookup found no next dialog, the run ends by clearing the flag only;
                // StopConversation is not called, so no stop broadcast is sent.
                if (_curDialog == null)
                    IsDialogRunning = false;
                else
                {
                    switch (_curState)
                    {
                        case DialogState.DelayBefore:
                            if (!_justChangedState)
                            {
                                // Example: DelayBefore 500, timer set at 10.0 s; at 10.4 s the 400
                                // ms elapsed is not over 500, so the phase waits; at 10.52 s the
                                // 520 ms elapsed passes and the dialog moves on.
                                if ((_curTime.TotalGameTime - _timerStart)?.TotalMilliseconds > _curDialog.DelayBefore)
                                {
                                    // Keeping the flag true lets Displaying run its entry step on
                                    // the next frame.
                                    _justChangedState = true;
                                    _curState = DialogState.Displaying;
                                }
                            }
                            else
                            {
                                // Sent once per dialog, on the entry step, before any delay.
                                _engine.Disbatch(Name, "All", "StartingDialog",
                                    new Dictionary<string, object>()
                                    {
                                        { "DialogID", _curDialog.ID }
                                    });

                                // With no delay the state changes within this frame and
                                // _justChangedState stays true, so Displaying still runs its entry
                                // step next frame.
                                if (_curDialog.DelayBefore == 0)
                                    _curState = DialogState.Displaying;
                                else
                                {
                                    _timerStart = _curTime.TotalGameTime;
                                    _justChangedState = false;
                                }
                            }
                        break;

                        case DialogState.Displaying:
                            if (_justChangedState)
                            {
                                _justChangedState = false;
                                _timerStart = _curTime.TotalGameTime;

                                // Clears the previous dialog's text so that only this dialog's
                                // Read text is shown.
                                _msgWin.ClearMessages();
                                _msgWin.SendMessage(_curDialog.Read);
                            }
                            else
                            {
                                TimeSpan? timeDiff = _curTime.TotalGameTime - _timerStart;

                                // The text stays up until more than DisplayTime milliseconds have
                                // passed since the entry step, then the reply phase begins.
                                if (timeDiff?.TotalMilliseconds > _curDialog.DisplayTime)
                                {
                                    _justChangedState = true;
                                    _curState = DialogState.WaitingForResponse;
                                }
                            }
                        break;

                        case DialogState.WaitingForResponse:
                            if (_justChangedState)
                            {
                                // Untimed dialogs without options skip the menu entirely, and
                                // _justChangedState stays true for DelayAfter's entry step.
                                if (_curDialog.OptionTimeLimit == 0 && _curDialog.GetDialogOptions().Length == 0)
                                {
                                    _curState = DialogState.DelayAfter;
                                    _selectedNext = _curDialog.NextDialogID;
                                }
                                else
                                {
                                    // The int cast truncates the limit, so 5000.7 ms becomes 5000;
                                    // this value is also the total of the timer bar.
                                    lastTimeBroadcast = (int)_curDialog.OptionTimeLimit;

                                    _timerStart = _curTime.TotalGameTime;

                                    // Clears any earlier match so that a choice from a previous
                                    // dialog cannot leak into this one.
                                    _selectedOption = null;
                                    _justChangedState = false;

                                    CreateCmdWin(_curDialog, lastTimeBroadcast.Value);

                                    // Announces the full time before any countdown, so displays
                                    // can start from the limit.
                                    _engine.Disbatch(Name, null, MSG_TITLE_OptionTime,
                                        new Dictionary<string, object>()
                                        {
                                            { MSG_ARG_TimeRemaining, lastTimeBroadcast }
                                        });
                                }
                            }
                            else
                            {
                                //First try to see if the player selected something
                                if (_cmdWin.ChoiceName != null)
                                {
                                    // If no option has an OptionID equal to the choice, this stays
                                    // null, and DelayAfter then ends the conversation unless
                                    // _selectedNext is set.
                                    _selectedOption = _curDialog.GetDialogOptions()
                                        .FirstOrDefault(x => x.OptionID == _cmdWin.ChoiceName);

                                    _justChangedState = true;
                                    _curState = DialogState.DelayAfter;

                                    // Nulling the field keeps StopConversation from destroying the
                                    // same menu again.
                                    _cmdWin.Destroy();
                                    _cmdWin = null;
                                }
                                //Second try if there was an option time limit that has expired
                                else if (_curDialog.OptionTimeLimit != 0 &&
                                    (_curTime.TotalGameTime - _timerStart)?.TotalMilliseconds > _curDialog.OptionTimeLimit)
                                {
                                    // The choice is checked before the timeout, so a choice made
                                    // in the same frame as expiry wins; a timeout follows
                                    // NextDialogID.
                                    _selectedNext = _curDialog.NextDialogID;
                                    _justChangedState = true;
                                    _curState = DialogState.DelayAfter;

                                    _cmdWin.Destroy();
                                    _cmdWin = null;
                                }
                                //If none of the two resulted in movement, check if the time has changed;
                                //an untimed dialog has no time to report
                                else if (_curDialog.OptionTimeLimit != 0)
                                {
                                    // Example: limit 5000 and elapsed 1234.6 ms give 3765.4, which
                                    // the cast truncates to 3765.
                                    int remainingTime = (int)(_curDialog.OptionTimeLimit -
                                        (_curTime.TotalGameTime - _timerStart)?.TotalMilliseconds);

                                    // A new broadcast goes out only when the whole-millisecond
                                    // value changes from the last one sent.
                                    if (lastTimeBroadcast != remainingTime)
                                    {
                                        lastTimeBroadcast = remainingTime;
                                        _engine.Disbatch(Name, null, MSG_TITLE_OptionTime,
                                            new Dictionary<string, object>()
                                            {
                                                { MSG_ARG_TimeRemaining, lastTimeBroadcast }
                                            });
                                    }
                                }
                            }
                        break;

                        case DialogState.DelayAfter:
                            if (_justChangedState)
                            {
                                // With no delay, this dialog finishes within the entry frame.
                                if (_curDialog.DelayAfter == 0)
                                {
                                    _curState = DialogState.DelayBefore;
                                    // Sent before _curDialog is replaced, so the ID reported is
                                    // the dialog that just ended.
                                    _engine.Disbatch(Name, "All", "FinishedDialog",
                                        new Dictionary<string, object>()
                                        {
                                            { "DialogID", _curDialog.ID }
                                        });

                                    // With neither a choice nor a NextDialogID, the dialog's
                                    // Result string goes to StopConversation; otherwise the option
                                    // lookup matches dialog IDs to OptionID and the string lookup
                                    // matches them to NextDialogID.
                                    if (_selectedOption == null && _selectedNext == null)
                                        StopConversation(_curDialog.Result);
                                    else
                                        _curDialog = (_selectedOption != null) ? _conversation.GetNextDialog(_selectedOption) :
                                            _conversation.GetNextDialog(_selectedNext);

                                    // Both are cleared so that the next dialog starts with no
                                    // leftover selection.
                                    _selectedOption = null;
                                    _selectedNext = null;
                                }
                                else
                                {
                                    // A non-zero delay starts its timer here and announces the
                                    // wait.
                                    _justChangedState = false;
                                    _timerStart = _curTime.TotalGameTime;
                                    _engine.Disbatch(Name, "All", "DelayAfter",
                                        new Dictionary<string, object>()
                                        {
                                            { "DialogID", _curDialog.ID }
                                        });
                                }
                            }
                            else
                            {
                                TimeSpan? timeDiff = _curTime.TotalGameTime - _timerStart;

                                if (timeDiff?.TotalMilliseconds > _curDialog.DelayAfter)
                                {
                                    // Setting the flag makes DelayBefore run its entry step, and
                                    // its StartingDialog broadcast, for the next dialog on the
                                    // following frame.
                                    _justChangedState = true;
                                    _curState = DialogState.DelayBefore;
                                    _engine.Disbatch(Name, "All", "FinishedDialog",
                                        new Dictionary<string, object>()
                                        {
                                            { "DialogID", _curDialog.ID }
                                        });

                                    // Same hand-off as the zero-delay path above: stop with
                                    // Result, or look up the next dialog by option or by ID.
                                    if (_selectedOption == null && _selectedNext == null)
                                        StopConversation(_curDialog.Result);
                                    else
                                        _curDialog = (_selectedOption != null) ? _conversation.GetNextDialog(_selectedOption) :
                                            _conversation.GetNextDialog(_selectedNext);

                                    _selectedOption = null;
                                    _selectedNext = null;
                                }
                            }
                        break;

                    }
                }
            }
        }

        /// <summary>
        /// Builds the reply menu: one selectable item for each option, followed by a timer bar that
        /// is fed by this manager's remaining-time broadcasts.
        /// </summary>
        protected void CreateCmdWin(IDialog dialog, int optionTime)
        {
            _cmdWin = _engine.Factory.CreateObject<VerticalCommandMenu>(_cmdWinArgs) as ICommandMenu;

            Dictionary<string, object> args = new Dictionary<string, object>();

            var dialogOptions = dialog.GetDialogOptions();

            foreach (var dialogOption in dialogOptions)
            {
                // The break ends the loop, so options listed after the first one with empty text
                // get no menu item.
                if (dialogOption.Text == "")
                    break; //EOL

                // One dictionary is reused for every item, so it is cleared before each item is
                // built.
                args.Clear();

                args.Add("Text", dialogOption.Text);
                // The OptionID is passed as the command name, and Update matches the menu's
                // ChoiceName against OptionID.
                args.Add("CommandName", dialogOption.OptionID);

                args.Add("SpriteFontName", _cmdWinArgs["SpriteFontName"]);
                // One hundredth above this manager's Z layer.
                args.Add("ZLayer", Z + 0.01f);

                _cmdWin.AddChild(_engine.Factory.CreateObject<SelectableTextMenuItem>(args));
            }

            args.Clear();

            args.Add("Name", "OptionTimer");
            args.Add("Height", 5);

            args.Add("GoodTexture", "Green");
            args.Add("WarningTexture", "Orange");
            args.Add("CriticalTexture", "Red");
            // Percent thresholds for switching the bar among its three textures.
            args.Add("LowGoodPercent", 67f);
            args.Add("LowWarningPercent", 33f);
            args.Add("LowCriticalPercent", 0f);
            args.Add("Step", "1000");
            args.Add("ZLayer", Z + 0.01f);

            // Names the sender, title and argument the bar reads its value from, which match the
            // broadcasts made in WaitingForResponse.
            args.Add("ValueUpdateMsg", new MessageValueDescription()
            {
                From = Name,
                Title = MSG_TITLE_OptionTime,
                ValueName = MSG_ARG_TimeRemaining,
            });

            var pb = _engine.Factory.CreateObject<PercentBar>(args) as IPercentBar;

            // Total and start value are both the full limit, so the bar starts full.
            pb.Total = optionTime;
            pb.FastSetValue(optionTime);

            _cmdWin.AddChild((IGameObject)pb);
        }

        /// <summary>
        /// Message with special formatting
        /// </summary>
        /// <param name="msgArgs">A dictionary of values, requirements depends on config listed in class</param>
        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);

            // Messages addressed to other names are passed only to the base class.
            if (msgArgs?.To == Name)
            {
                // 1) Start Conversation
                if (msgArgs?.Title == MSG_TITLE_Start)
                {
                    // A running conversation is stopped before it is replaced, so its stop
                    // broadcast names it.
                    if (IsDialogRunning)
                        StopConversation(null);

                    // A Conversation key takes precedence over ConversationConfig; a value of the
                    // wrong type leaves the earlier _conversation in place.
                    if (msgArgs?.Args?.ContainsKey(ARG_Conversation) == true)
                    {
                        if (msgArgs.Args[ARG_Conversation] is IConversation)
                            _conversation = msgArgs.Args[ARG_Conversation] as IConversation;
                    }
                    else if (msgArgs?.Args?.ContainsKey(ARG_ConversationConfig) == true)
                    {
                        if (msgArgs.Args[ARG_ConversationConfig] is string)
                            _conversation = _engine.GetObjectByConfigName(msgArgs.Args[ARG_ConversationConfig] as string) 
                                as IConversation;
                    }

                    // Fails when neither the message nor earlier setup supplied a conversation.
                    if (_conversation == null)
                        throw new Exception("Dialog Manager received a msg to start but received no conversation");

                    // No argument is passed, so the run uses _conversation as set above.
                    StartConversation();
                }
            }
        }

        /// <summary>
        /// Starts a conversation by setting the DialogManager to 
        /// a running state
        /// </summary>
        /// <param name="conversation">Optional IConversation to initialize the Dialog Manager with</param>
        public void StartConversation(IConversation conversation = null)
        {
            // Starting while a conversation runs first stops the current one, including its stop
            // broadcast.
            if (IsDialogRunning)
                StopConversation(null);

            if (conversation != null)
                _conversation = conversation;

            //Look for a message displayer in children
            _msgWin = _children.FirstOrDefault(x => x is IMessageDisplayBox) as IMessageDisplayBox;

            // A message box found among the children is used first; otherwise the stored arguments
            // must be able to create one.
            if (_msgWin == null && _readMsgBoxArgs == null)
                throw new Exception("No MessageDisplayBox was added as a child and no arguments we given to create one.");

            if (_msgWin == null)
                _msgWin = _engine.Factory.CreateObject<MessageDisplayBox>(_readMsgBoxArgs) as IMessageDisplayBox;

            // Removes any text left from an earlier conversation.
            _msgWin.ClearMessages();
            // The entry point is fetched here, so a null _curDialog in Update only ever means a
            // lookup that found no dialog.
            _curDialog = _conversation.GetNextDialog();

            _msgWin.Enabled = true;

            //Prepare for Dialog to start
            IsDialogRunning = true;
            // Resetting the flag and state makes the first Update run DelayBefore's entry step for
            // the entry dialog.
            _justChangedState = true;
            _curState = DialogState.DelayBefore;

            // Announces the start and names the conversation.
            _engine.Disbatch(Name, "All", "StartingConversation",
                new Dictionary<string, object>()
                {
                    { ARG_Conversation, _conversation.Name }
                });
        }

        /// <summary>
        /// Stops a conversation by stopping any active Menus and 
        /// setting the DialogManager to a non-running state
        /// </summary>
        public void StopConversation(string result = null)
        {
            IsDialogRunning = false;
            _msgWin.Enabled = false;

            // A conversation stopped while waiting for a reply still has its menu open, so the
            // menu is removed here.
            if (_cmdWin != null)
            {
                _cmdWin.Destroy();
                _cmdWin = null;
            }

            // Every stop broadcast carries the conversation name, whatever the result.
            Dictionary<string, object> resultDict = new Dictionary<string, object>()
            {
                { ARG_Conversation, _conversation.Name }
            };

            if (!string.IsNullOrWhiteSpace(result))
            {
                // Example: "Gold;50;Quest" splits into three parts, giving Gold="50" and
                // Quest=true; "Gold;50;" also adds the empty-string key with value true.
                if (result.Contains(";"))
                {
                    var resultArr = result.Split(';');

                    for (int i = 0; i < resultArr.Length; i = i + 2)
                    {
                        if ((i + 1) < resultArr.Length)
                        {
                            // Dictionary.Add throws on a duplicate key, including a key named
                            // "Conversation", which is already present.
                            resultDict.Add(resultArr[i], resultArr[i + 1]);
                        }
                        else
                        {
                            resultDict.Add(resultArr[i], true);
                        }
                    }
                }
                else
                {
                    // A result with no semicolon is passed whole under the key "Result".
                    resultDict.Add("Result", result);
                }
            }

            _engine.Disbatch(Name, "All", "StopingConversation", resultDict);
        }
    }
}
