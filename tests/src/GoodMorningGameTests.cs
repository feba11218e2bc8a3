/*
 * Drives the GoodMorningHowDoYouFeel game through a GameRun. Each test starts the game, waits for
 * its option items with Options, then clicks or waits, and reads back the on-screen text and the
 * messages the game logged. A message count taken before an action lets RunUntil search only the
 * messages that came after it.
 */
using System.Linq;
using Evlalin.Main.Menus;
using Evlalin.Main.Menus.CommandMenus;
using GoodMorningHowDoYouFeel.Windows;
using Microsoft.Xna.Framework;
using Xunit;

namespace Evlalin.Tests
{
    public class GoodMorningGameTests
    {
        /// <summary>
        /// Runs one frame after building the game so its content is loaded and the first scene has
        /// begun before any test inspects it.
        /// </summary>
        private static GameRun Start()
        {
            var run = new GameRun("GoodMorningHowDoYouFeel.Windows", () => new Game1());
            run.Frames(1);
            return run;
        }

        [Fact]
        public void StartPlaysTheMusicAndGreetsWithTimedOptions()
        {
            using (var run = Start())
            {
                Assert.Equal("music\\273149__sound-artist__spaceship-atmosphere-04_BY", run.Layer.SoundBank.CurrentMusicTrack());
                Assert.True(run.Layer.SoundBank.IsMusicPlaying());
                var options = run.Options();
                Assert.Equal(new[] { "Good morning! How do you feel?" }, run.ReadText());
                Assert.Equal(new[] { "Great", "Tired", "Grumpy" }, options.Select(o => o.CommandName));
                // The option timer is a PercentBar. Twenty frames on, its value must still lie
                // between 1 and 5000, so the timer is running and has not yet run out.
                var bar = (PercentBar)run.Find("OptionTimer");
                run.Frames(20);
                Assert.InRange(bar.CurrentValue, 1, 5000);
            }
        }

        [Fact]
        public void ClickingAnOptionShowsItsReplyAndWaitingFollowsTheTimeout()
        {
            using (var run = Start())
            {
                var options = run.Options();
                run.Frames(8);
                // Taking the count here keeps RunUntil from matching any StartingDialog sent
                // before the click.
                var mark = run.Messages.Count;
                // Clicks four pixels inside the top-left corner of the second option, "Tired".
                run.Click(new Point(options[1].X + 4, options[1].Y + 4));
                Assert.Equal("Tired", run.RunUntil("StartingDialog", 5, since: mark).Args["DialogID"]);
                run.Frames(2);
                Assert.Equal(new[] { "Oh dear. A cup of tea will help." }, run.ReadText());
                Assert.Equal("Tired", run.RunUntil("StopingConversation").Args["Result"]);

                // No click this time: the options are left to run out, and that leads to the
                // "Silent" dialog.
                run.Options();
                Assert.Equal("Silent", run.RunUntil("StartingDialog").Args["DialogID"]);
                run.Frames(2);
                Assert.Equal(new[] { "Not talking this morning? That's all right." }, run.ReadText());
            }
        }

        [Fact]
        public void WhenTheConversationEndsItStartsOver()
        {
            using (var run = Start())
            {
                var mark = run.Messages.Count;
                run.RunUntil("StopingConversation");
                // The new start is sent while the end is being handed round.
                var again = run.RunUntil("StartingConversation", 0, since: mark);
                Assert.Equal("TheConversation", again.Args["Conversation"]);
                // After the restart the conversation begins again at the Greeting dialog, and
                // Options confirms that its choices come back.
                Assert.Equal("Greeting", run.RunUntil("StartingDialog").Args["DialogID"]);
                run.Options();
            }
        }
    }
}
