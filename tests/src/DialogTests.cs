/*
 * Runs dialog conversations loaded from JSON configs through a TestLayer and checks their timing,
 * choices, results and failures. Data defines a DialogManager with a message box child, whose text
 * lines are read back as what the player sees. It also defines two conversations. In Talk, a timed
 * entry dialog passes to a repeating Again dialog until Coin is picked; Quiz's only option points
 * at no dialog. Tests start a conversation by dispatching StartConversation to the manager, step
 * frames, then inspect the shown text, the running command menu and the posted messages.
 */
using System.Collections.Generic;
using System.Linq;
using Evlalin.Dialog;
using Evlalin.Main;
using Evlalin.Main.Menus;
using Evlalin.Main.Menus.CommandMenus;
using Xunit;

namespace Evlalin.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// CmdWinArgs is itself a JSON string nested in the config, holding the command window's
        /// own args. The Coin dialog's Result "Gold;5;Happy" reaches the stop message as Gold set
        /// to "5" and Happy set to true, as the first test checks.
        /// </summary>
        private const string Data = @"{
            ""Manager"": { ""ObjectType"": ""Evlalin.Dialog.DialogManager"", ""Args"": { ""Name"": ""DialogManager"",
                ""CmdWinArgs"": ""{ \""SpriteFontName\"": \""Font1\"", \""ColWidthCount\"": \""6\"", \""VerticalAlign\"": \""Bottom\"", \""InputDelay\"": \""0\"" }"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Main.Menus.MessageDisplayBox"", ""Args"": { ""Name"": ""ReadBox"", ""SpriteFontName"": ""Font1"", ""ColWidthCount"": ""8"" } } ] },
            ""Talk"": { ""ObjectType"": ""Evlalin.Dialog.Conversation"", ""Args"": { ""Name"": ""Talk"" }, ""Children"": [
                { ""ObjectType"": ""Evlalin.Dialog.Dialog"", ""Args"": { ""ID"": ""Ask"", ""IsEntryPoint"": ""true"", ""Read"": ""Coin or card?"",
                    ""DelayBefore"": ""300"", ""DisplayTime"": ""400"", ""OptionTimeLimit"": ""600"", ""DelayAfter"": ""200"", ""NextDialogID"": ""Again"" },
                  ""Children"": [ { ""ObjectType"": ""Evlalin.Dialog.DialogOption"", ""Args"": { ""OptionID"": ""Coin"", ""Text"": ""Coin"" } },
                                  { ""ObjectType"": ""Evlalin.Dialog.DialogOption"", ""Args"": { ""OptionID"": ""Card"", ""Text"": ""Card"" } } ] },
                { ""ObjectType"": ""Evlalin.Dialog.Dialog"", ""Args"": { ""ID"": ""Again"", ""Read"": ""Well? Coin or card?"", ""OptionTimeLimit"": ""5000"", ""NextDialogID"": ""Again"" },
                  ""Children"": [ { ""ObjectType"": ""Evlalin.Dialog.DialogOption"", ""Args"": { ""OptionID"": ""Coin"", ""Text"": ""Coin"" } } ] },
                { ""ObjectType"": ""Evlalin.Dialog.Dialog"", ""Args"": { ""ID"": ""Coin"", ""Read"": ""Here is your gold."", ""DisplayTime"": ""100"", ""Result"": ""Gold;5;Happy"" } } ] },
            ""Quiz"": { ""ObjectType"": ""Evlalin.Dialog.Conversation"", ""Args"": { ""Name"": ""Quiz"" }, ""Children"": [
                { ""ObjectType"": ""Evlalin.Dialog.Dialog"", ""Args"": { ""ID"": ""Q"", ""IsEntryPoint"": ""true"", ""Read"": ""Take your time."" },
                  ""Children"": [ { ""ObjectType"": ""Evlalin.Dialog.DialogOption"", ""Args"": { ""OptionID"": ""Nowhere"", ""Text"": ""Leave"" } } ] } ] } }";

        [Fact]
        public void AConversationRunsItsDialogsThroughTheirTimingsFollowsTimeoutsAndChoicesAndEndsWithItsResult()
        {
            var layer = new TestLayer();
            layer.LoadGameObjectConfigs(Data);
            var manager = (DialogManager)layer.GetObjectByConfigName("Manager");
            var box = manager.GetChildren().Single();
            // Joins the non-empty lines of the read box into one string, which is empty while
            // nothing is shown.
            string Read() => string.Join(" ", box.GetChildren().Cast<TextMenuItem>().Select(l => l.Text).Where(t => t != ""));
            // Keys are the message title, plus ":" and the DialogID when the message carries one,
            // so StartingDialog:Ask and StartingDialog:Again stay apart.
            var times = new Dictionary<string, System.TimeSpan>();
            void Run(int frames)
            {
                for (int i = 0; i < frames; i++)
                {
                    var seen = layer.Messages.Count;
                    layer.Frames(1, 20);
                    foreach (var m in layer.Messages.Skip(seen))
                        times.TryAdd(m.Title + (m.Args != null && m.Args.ContainsKey("DialogID") ? ":" + m.Args["DialogID"] : ""), layer.Time);
                    // Displaying is not a message: it marks the first frame on which the box shows
                    // any text.
                    if (Read() != "" && !times.ContainsKey("Displaying"))
                        times["Displaying"] = layer.Time;
                }
            }

            layer.Disbatch("Test", "DialogManager", "StartConversation", new Dictionary<string, object>() { { "ConversationConfig", "Talk" } });
            Assert.True(manager.IsDialogRunning);
            Run(90);
            var start = times["StartingDialog:Ask"];
            // Each window allows up to 60 ms past the configured time. The text appears after
            // DelayBefore 300, and OptionTimeRemaining comes DisplayTime 400 after that.
            Assert.InRange((times["Displaying"] - start).TotalMilliseconds, 300, 360);
            Assert.InRange((times["OptionTimeRemaining"] - times["Displaying"]).TotalMilliseconds, 400, 460);
            // DelayAfter starts once the text has shown for 400 and the 600 option time limit has
            // run out with no choice, so 400 + 600 = 1000 after Displaying. FinishedDialog follows
            // after DelayAfter 200, and NextDialogID then starts Again.
            Assert.InRange((times["DelayAfter:Ask"] - times["Displaying"]).TotalMilliseconds, 1000, 1080);
            Assert.InRange((times["FinishedDialog:Ask"] - times["DelayAfter:Ask"]).TotalMilliseconds, 200, 260);
            Assert.True(times.ContainsKey("StartingDialog:Again"));

            // Again has a 5000 time limit, so its menu is still running with Coin as its only
            // option. Clicking inside that item picks Coin, whose option ID leads to the Coin
            // dialog.
            var menu = layer.Factory.FindGameObjectsByType<VerticalCommandMenu>().Single(m => m.Running);
            var coin = menu.GetChildren().OfType<SelectableTextMenuItem>().Single();
            Assert.Equal("Well? Coin or card?", Read());
            layer.Click(coin.X + 3, coin.Y + 3);
            Run(10);
            // Single requires exactly one stop message. Its args name the conversation and carry
            // the Coin dialog's Result: the number as the string "5" and the bare flag as true.
            var end = layer.Messages.Single(m => m.Title == "StopingConversation");
            Assert.Equal("Talk", end.Args["Conversation"]);
            Assert.Equal("5", end.Args["Gold"]);
            Assert.Equal(true, end.Args["Happy"]);
            Assert.False(manager.IsDialogRunning);
            // Ending the conversation also disables the read box.
            Assert.False(box.Enabled);
        }

        [Fact]
        public void AnUntimedDialogWaitsForItsChoiceAndAChoiceLeadingNowhereEndsTheRun()
        {
            var layer = new TestLayer();
            layer.LoadGameObjectConfigs(Data);
            var manager = (DialogManager)layer.GetObjectByConfigName("Manager");
            layer.Disbatch("Test", "DialogManager", "StartConversation", new Dictionary<string, object>() { { "ConversationConfig", "Quiz" } });
            // Quiz sets no timings, so after twenty frames its option is still waiting for a
            // choice.
            layer.Frames(20, 20);
            var menu = layer.Factory.FindGameObjectsByType<VerticalCommandMenu>().Single(m => m.Running);
            var leave = menu.GetChildren().OfType<SelectableTextMenuItem>().Single();
            // The option ID Nowhere matches no dialog, so choosing it ends the conversation with
            // only one StartingDialog ever posted.
            layer.Click(leave.X + 3, leave.Y + 3);
            layer.Frames(10, 20);
            Assert.False(manager.IsDialogRunning);
            Assert.Single(layer.Messages, m => m.Title == "StartingDialog");
        }

        [Fact]
        public void AConversationNeedsAnEntryPointAndAnOptionItsTextAndTarget()
        {
            var layer = new TestLayer();
            // A conversation with no dialogs has no entry point, so asking for the next dialog
            // throws.
            var conversation = new Conversation(new Dictionary<string, object>() { { "Name", "Empty" } }, layer);
            Assert.Throws<System.Exception>(() => conversation.GetNextDialog());
            // A DialogOption needs both OptionID and Text. With both it is built and has no
            // children.
            Assert.Throws<System.ArgumentNullException>(() => new DialogOption(new Dictionary<string, object>() { { "Text", "Hi" } }, layer));
            Assert.Throws<System.ArgumentNullException>(() => new DialogOption(new Dictionary<string, object>() { { "OptionID", "Hi" } }, layer));
            Assert.Empty(new DialogOption(new Dictionary<string, object>() { { "OptionID", "Hi" }, { "Text", "Hi" } }, layer).Children);
            layer.LoadGameObjectConfigs(Data);
            // The manager is fetched by config name before the dispatch, as in the other tests.
            // Nobody matches no conversation config, so the dispatch throws.
            layer.GetObjectByConfigName("Manager");
            Assert.Throws<System.Exception>(() => layer.Disbatch("Test", "DialogManager", "StartConversation", new Dictionary<string, object>() { { "ConversationConfig", "Nobody" } }));
        }
    }
}
