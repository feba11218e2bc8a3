/*
 * Drives the Brotherhood game end to end in a GameRun and checks which slides and background
 * textures are shown, which sounds and music play, and what the opening conversation offers.
 * Private fields of the game's objects are read to find the texture on screen. PlayOpening steps
 * frames until the media player posts PlaylistFinished. Every test plays the opening first, and
 * each option is taken in a fresh game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrotherhoodOfThePolishedStone;
using Evlalin.Main.Menus;
using Evlalin.Main.Menus.CommandMenus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Evlalin.Tests
{
    public class BrotherhoodGameTests
    {
        /// <summary>
        /// Gives the name of the texture in the Background object's private _imageBkg field, which
        /// is the picture actually drawn.
        /// </summary>
        private static string Background(GameRun run)
        {
            return ((Texture2D)TestLayer.Field(run.Find("Background"), "_imageBkg")).Name;
        }

        /// <summary>
        /// Runs the opening to its end, noting each slide's texture as it comes up.
        /// </summary>
        private static List<string> PlayOpening(GameRun run)
        {
            var slides = new List<string>();
            var player = run.Find("MediaPlayer");
            // Only messages posted after this point count, so a PlaylistFinished posted earlier in
            // the run cannot end the loop at once.
            var seen = run.Messages.Count;
            while (!run.Messages.Skip(seen).Any(m => m.Title == "PlaylistFinished"))
            {
                run.Frames(1);
                var media = TestLayer.Field(player, "_curMedia");
                // On frames between slides the player may hold no current media, and those frames
                // add nothing.
                var texture = media == null ? null : ((Texture2D)TestLayer.Field(media, "_slideTexture")).Name;
                // A slide stays up for many frames, so its name is added only when it differs from
                // the last one noted. The same slide shown twice in a row would therefore appear
                // once.
                if (texture != null && texture != slides.LastOrDefault())
                    slides.Add(texture);
            }
            return slides;
        }

        /// <summary>
        /// Single throws unless exactly one option has that command name. Eight frames pass before
        /// the click, which lands four pixels inside the item's top-left corner. The run then goes
        /// on until the conversation reports it has stopped.
        /// </summary>
        private static void Choose(GameRun run, string option)
        {
            var item = run.Options().Single(o => o.CommandName == option);
            run.Frames(8);
            run.Click(new Point(item.X + 4, item.Y + 4));
            run.RunUntil("StopingConversation");
        }

        [Fact]
        public void StartPlaysTheOpeningSlidesInOrderWithTheOpeningSound()
        {
            using (var run = new GameRun("BrotherhoodOfThePolishedStone", () => new Game1()))
            {
                var slides = PlayOpening(run);
                Assert.Equal(new[] { "Textures\\Slide01", "Textures\\Opening\\01", "Textures\\Opening\\02", "Textures\\Opening\\03",
                    "Textures\\Opening\\04", "Textures\\Opening\\05" }, slides);
                // The opening sound must be the first sound played in the run.
                Assert.Equal("SFX\\Opening", run.Sounds.Played.First());
            }
        }

        [Fact]
        public void AfterTheSlidesTheMurmurPlaysAndTheConversationAsksToJoinOrLeave()
        {
            using (var run = new GameRun("BrotherhoodOfThePolishedStone", () => new Game1()))
            {
                PlayOpening(run);
                // The checks below run one frame after PlaylistFinished.
                run.Frames(1);
                Assert.Equal("Music\\241143__jmbphilmes__walla-medium-sized-church2", run.Layer.SoundBank.CurrentMusicTrack());
                var options = run.Options();
                Assert.Equal(new[] { "Join", "Leave" }, options.Select(o => o.CommandName));
                Assert.Contains(run.ReadText(), t => t.Contains("Will you join us?"));
                Assert.Equal("Textures\\Opening\\talking", Background(run));
                var bar = (PercentBar)run.Find("OptionTimer");
                // After 20 frames the option timer must read at least 1, so it has not run out
                // while the choice is still open.
                run.Frames(20);
                Assert.InRange(bar.CurrentValue, 1, 7000);
            }
        }

        [Fact]
        public void JoiningShowsTheJoinPictureWithApplauseAndLeavingTheLeavePicture()
        {
            using (var run = new GameRun("BrotherhoodOfThePolishedStone", () => new Game1()))
            {
                PlayOpening(run);
                Choose(run, "Join");
                Assert.Equal("Textures\\Opening\\join", Background(run));
                Assert.Contains("SFX\\138113__snakebarney__small-crowd-applause-2", run.Sounds.Played);
            }
            // The first game has already chosen Join, so a fresh game is needed to take the Leave
            // branch.
            using (var run = new GameRun("BrotherhoodOfThePolishedStone", () => new Game1()))
            {
                PlayOpening(run);
                Choose(run, "Leave");
                Assert.Equal("Textures\\Opening\\leave", Background(run));
                // Leaving must not play the applause that joining does.
                Assert.DoesNotContain("SFX\\138113__snakebarney__small-crowd-applause-2", run.Sounds.Played);
            }
        }
    }
}
