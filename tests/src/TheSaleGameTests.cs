/*
 * End-to-end tests that start the game and drive it through GameRun, which steps frames, holds
 * keys and clicks. Each test checks sent messages, HUD text, private fields read by
 * TestLayer.Field, and the names collected by the sound log. Most tests begin with Play, which
 * waits out the opening playlist. To talk to a customer a test calls Knock, waits for
 * run.Options(), then calls Choose. A saved message count passed as since makes RunUntil skip
 * messages sent before that point. The day-length tests pass a pair that swaps the DayLength text
 * 60 for 2, so days end quickly.
 */
using System.Linq;
using System.Reflection;
using Evlalin.Dialog;
using Evlalin.Main;
using Evlalin.Main.Menus;
using Evlalin.Main.Menus.CommandMenus;
using Evlalin.Main.Playback;
using Evlalin.Main.RenderComponents;
using Evlalin.Physics;
using Evlalin.Physics.Components;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TheSale.Manager;
using TheSale.Windows;
using Xunit;

namespace Evlalin.Tests
{
    public class TheSaleGameTests
    {
        [Fact]
        public void GameStartsAndRunsFrames()
        {
            // Passes as long as starting the game and stepping ten frames throws nothing.
            var game = GameRunner.Start("TheSale.Windows", () => new Game1());
            GameRunner.Frames(game, 10);
            game.Exit();
        }

        private static string Hud(GameRun run, string name)
        {
            // The named object must be a TextWatcherMenuItem; any other type makes the cast throw.
            return ((TextWatcherMenuItem)run.Find(name)).Text;
        }

        private static string Animation(IGameObject player)
        {
            var sprite = player.FindComponentByType<AniSpriteTextureCollection>().First();
            // First throws if the player has no AniSpriteTextureCollection.
            return ((AniSpriteTextureCollection.AnimationDesc)TestLayer.Field(sprite, "_curAnimation")).Name;
        }

        private static GameRun Play(params (string, string)[] dataChanges)
        {
            var run = new GameRun("TheSale.Windows", () => new Game1(), dataChanges);
            // Two extra frames after the opening slides end give the first day time to set up
            // before a test acts.
            run.RunUntil("PlaylistFinished");
            run.Frames(2);
            return run;
        }

        /// <summary>
        /// Puts the player in front of house n's door and knocks.
        /// </summary>
        private static MessageArgs Knock(GameRun run, int house)
        {
            var door = run.Find("house" + house + "TriggerArea");
            var collider = (ColliderComponent)run.Find("OldMan").FindComponentByType<ColliderComponent>().First();
            // Moves the player's collider to a point 8 right and 4 down from the door trigger
            // area's position, then steps two frames before knocking.
            collider.SetPosition(door.X + 8, door.Y + 4);
            run.Frames(2);
            run.Hold(Keys.Space);
            // Space stays held until the conversation starts, with a limit of 10 passed to
            // RunUntil, and is released afterwards so later holds start fresh.
            var start = run.RunUntil("StartingConversation", 10);
            run.Release(Keys.Space);
            return start;
        }

        private static void Choose(GameRun run, SelectableTextMenuItem option)
        {
            var camera = run.Layer.Camera.Position;
            run.Frames(8);
            // Turns world coordinates into screen coordinates by subtracting the camera position,
            // plus 4 to land inside the option; an option at X 500 with the camera at X 300 is
            // clicked at X 204.
            run.Click(new Point(option.X - (int)camera.X + 4, option.Y - (int)camera.Y + 4));
        }

        [Fact]
        public void StartPlaysTheOpeningSlidesThenTheFirstDay()
        {
            using (var run = new GameRun("TheSale.Windows", () => new Game1()))
            {
                run.Frames(1);
                var start = run.Messages.First(m => m.Title == "PlaybackStart");
                var playlist = (IPlaylist)start.Args["Playlist"];
                Assert.Equal(3, playlist.Media.Count);
                Assert.Equal("Muisc\\PurplePlanet_UpYourStreet", run.Layer.SoundBank.CurrentMusicTrack());
                Assert.True(run.Layer.SoundBank.IsMusicPlaying());

                var before = run.Time;
                run.RunUntil("PlaylistFinished");
                // The three opening slides must last 9 to 9.5 seconds of run time.
                Assert.InRange((run.Time - before).TotalSeconds, 9, 9.5);

                run.Frames(2);
                var player = run.Find("OldMan");
                Assert.Contains(new Vector2(player.X, player.Y), new[] { new Vector2(450, 500), new Vector2(880, 500) });
                Assert.Equal("Day 1", Hud(run, "HudDay"));
                Assert.Equal("Cash $0", Hud(run, "HudCash"));
                // A second may already have ticked off the 60-second day, so 59 also passes.
                Assert.Matches("^Time left (60|59)$", Hud(run, "HudTime"));
            }
        }

        [Fact]
        public void ArrowKeysWalkThePlayerWithItsAnimationAndCameraAndHousesBlockTheWay()
        {
            using (var run = Play())
            {
                var player = run.Find("OldMan");
                var x = player.X;
                var cameraX = run.Layer.Camera.Position.X;
                Assert.Equal("idle", Animation(player));
                // The first animation runs at its own rate (2 frames a second) from the start.
                var sprite = player.FindComponentByType<AniSpriteTextureCollection>().First();
                var changes = 0;
                for (int i = 0; i < 40; i++)
                {
                    var frame = (int)TestLayer.Field(sprite, "_curFrame");
                    run.Frames(1);
                    // _curFrame is read before and after each single step, so changes counts how
                    // often the animation advanced over 40 steps.
                    changes += frame != (int)TestLayer.Field(sprite, "_curFrame") ? 1 : 0;
                }
                Assert.InRange(changes, 3, 4);

                run.Hold(Keys.Right);
                run.Frames(60);
                // Sixty frames of holding Right must move the player more than 200 pixels, and the
                // camera must follow.
                Assert.True(player.X > x + 200);
                Assert.Equal("right", Animation(player));
                Assert.True(run.Layer.Camera.Position.X > cameraX);
                run.Release(Keys.Right);
                run.Frames(3);
                // The animation must be back to idle within three frames of letting go.
                Assert.Equal("idle", Animation(player));

                // Below house 1 (x 200 to 328, bottom at 428), walking up stops at its wall.
                var collider = (ColliderComponent)player.FindComponentByType<ColliderComponent>().First();
                collider.SetPosition(250, 520);
                run.Hold(Keys.Up);
                run.Frames(40);
                Assert.Equal("back", Animation(player));
                // The range allows the player to stop up to 5 pixels below the house's bottom edge
                // at 428.
                Assert.InRange(player.Y, 428, 433);
            }
        }

        [Fact]
        public void SpaceAtADoorKnocksShowsTheCustomerPausesTheDayAndStartsAConversationOncePerDay()
        {
            using (var run = Play())
            {
                var start = Knock(run, 2);
                Assert.Contains(run.Sounds.Played, s => s.StartsWith("SFX\\Knock\\"));
                var conversations = run.Find("ConversationManager");
                Assert.True((bool)TestLayer.Field(conversations, "_displayChar"));
                // The private _displayChar and _charTexture fields show that a customer portrait
                // is displayed.
                Assert.StartsWith("Textures\\Characters\\person", ((Microsoft.Xna.Framework.Graphics.Texture2D)TestLayer.Field(conversations, "_charTexture")).Name);
                Assert.False(((IPhysicsWorld)run.Find("PhysicsWorld")).PhysicsRunning);
                Assert.Contains(run.Messages, m => m.To == "DialogManager" && m.Title == "StartConversation");

                var time = Hud(run, "HudTime");
                // More than a second of real time passes, so an unchanged HUD time shows the day
                // clock is paused while the conversation runs.
                System.Threading.Thread.Sleep(1100);
                run.Frames(2);
                Assert.Equal(time, Hud(run, "HudTime"));

                run.RunUntil("StopingConversation");
                run.Frames(2);
                Assert.True(((IPhysicsWorld)run.Find("PhysicsWorld")).PhysicsRunning);
                // Once the conversation stops, physics resumes and the portrait is hidden.
                Assert.False((bool)TestLayer.Field(conversations, "_displayChar"));

                run.Hold(Keys.Space);
                run.Frames(20);
                // Holding Space at the same door for 20 more frames must not start a second
                // conversation that day.
                Assert.Single(run.Messages, m => m.Title == "StartingConversation");
            }
        }

        [Fact]
        public void TheDialogShowsItsTextAndTimedOptionsAndFollowsAClickOrTheTimeout()
        {
            using (var run = Play())
            {
                Knock(run, 1);
                var options = run.Options();
                Assert.Equal(new[] { "Pitch", "Rude" }, options.Select(o => o.CommandName));
                Assert.NotEmpty(run.ReadText());
                var bar = (PercentBar)run.Find("OptionTimer");
                Assert.Equal(5000, bar.Total);
                // Thresholds read from private fields: 67 and 33 percent.
                Assert.Equal(new object[] { 67f, 33f }, new[] { TestLayer.Field(bar, "_lowGoodPercent"), TestLayer.Field(bar, "_lowWarningPercent") });
                run.Frames(10);
                // After 10 frames the timer is neither at 0 nor at its full 5000.
                Assert.InRange(bar.CurrentValue, 1, 4600);

                // Marking here makes RunUntil skip the StartingDialog sent when the conversation
                // opened, so only the dialog chosen by the click is found.
                var mark = run.Messages.Count;
                Choose(run, options[0]);
                var next = run.RunUntil("StartingDialog", since: mark);
                Assert.Equal("Pitch", next.Args["DialogID"]);
                run.RunUntil("StopingConversation");

                Knock(run, 3);
                // Options are awaited but never clicked, so the timer runs out and the Timeout
                // dialog follows.
                run.Options();
                next = run.RunUntil("StartingDialog");
                Assert.Equal("Timeout", next.Args["DialogID"]);
                Assert.Equal("NoSale", run.RunUntil("StopingConversation").Args["Result"]);
            }
        }

        [Fact]
        public void ASaleAddsTenWithTheRegisterARudeAnswerSlamsTheDoorAndOtherEndingsCloseIt()
        {
            using (var run = Play())
            {
                Knock(run, 1);
                Choose(run, run.Options()[0]);
                Assert.Equal("Sale", run.RunUntil("StopingConversation").Args["Result"]);
                run.Frames(2);
                Assert.Equal("Cash $10", Hud(run, "HudCash"));
                // The sale adds 10 to the starting 0 and plays the register sound last.
                Assert.Equal("SFX\\209578__sampleuser__cash-register-purchase_CC0", run.Sounds.Played.Last());

                Knock(run, 2);
                Choose(run, run.Options()[1]);
                Assert.Equal("Rude", run.RunUntil("StopingConversation").Args["Result"]);
                run.Frames(2);
                // A rude answer leaves the cash at 10 and ends with the hard door slam.
                Assert.Equal("Cash $10", Hud(run, "HudCash"));
                Assert.Contains("CloseHard", run.Sounds.Played.Last());

                Knock(run, 3);
                run.RunUntil("StopingConversation");
                // Letting the options time out gives an ordinary door close sound, and physics is
                // running again afterwards.
                Assert.Matches("Door\\\\[0-9]+_Close_01_C0$", run.Sounds.Played.Last());
                Assert.True(((IPhysicsWorld)run.Find("PhysicsWorld")).PhysicsRunning);
            }
        }

        private static string[] SlideTexts(MessageArgs playbackStart)
        {
            // Each slide's text is read from its private _slideText field, in playlist order.
            return ((IPlaylist)playbackStart.Args["Playlist"]).Media.Select(m => (string)TestLayer.Field(m, "_slideText")).ToArray();
        }

        [Fact]
        public void WhenTheDayRunsOutRentAndFoodAreChargedAndTheNextDayStarts()
        {
            using (var run = Play(("\"DayLength\": \"60\"", "\"DayLength\": \"2\"")))
            {
                var mark = run.Messages.Count;
                var change = run.RunUntil("DayChange", 400, 50, 10);
                Assert.Equal(2, change.Args["Day"]);
                Assert.Equal(-10, change.Args["Rent"]);
                Assert.Equal(-5, change.Args["Food"]);
                Assert.False(((IPhysicsWorld)run.Find("PhysicsWorld")).PhysicsRunning);
                // The mark skips the opening PlaybackStart, so the day-change slides are found.
                var slides = run.RunUntil("PlaybackStart", 5, since: mark);
                Assert.Equal(new[] { "Day 2", "Rent -10, Food -5" }, SlideTexts(slides));

                run.RunUntil("PlaylistFinished");
                run.Frames(2);
                Assert.Equal("Day 2", Hud(run, "HudDay"));
                // Starting from 0 cash, rent -10 and food -5 give 0 - 10 - 5 = -15.
                Assert.Equal("Cash $-15", Hud(run, "HudCash"));
                Assert.True(((IPhysicsWorld)run.Find("PhysicsWorld")).PhysicsRunning);
            }
        }

        [Fact]
        public void EndingADayBrokePlaysTheCreditsAndStartsOverAtDayOne()
        {
            using (var run = Play(("\"DayLength\": \"60\"", "\"DayLength\": \"2\"")))
            {
                run.RunUntil("DayChange", 400, 50, 10);
                // Waiting out the day-2 slides before marking makes the next DayChange the second
                // one.
                run.RunUntil("PlaylistFinished");
                var mark = run.Messages.Count;
                var change = run.RunUntil("DayChange", 400, 50, 10);
                // Ending day 2 at -15 cash sets the day back to 1 instead of 3.
                Assert.Equal(1, change.Args["Day"]);
                var slides = SlideTexts(run.RunUntil("PlaybackStart", 5, since: mark));
                Assert.Equal("Your broke...", slides.First());
                Assert.Equal("Day 1", slides.Last());
                // The credits playlist has six slides, opening with the broke message and closing
                // with the Day 1 slide.
                Assert.Equal(6, slides.Length);

                run.RunUntil("PlaylistFinished");
                run.Frames(2);
                Assert.Equal("Day 1", Hud(run, "HudDay"));
                // The new start begins again with 0 cash.
                Assert.Equal("Cash $0", Hud(run, "HudCash"));
            }
        }
    }
}
