/*
 * Tests the menu items built on InGameMenuBase: panel layout and borders on a column grid, text
 * and watcher items, buttons, images and stacked items, command menus with input delays and toggle
 * groups, percent bars and the message box. Each test builds its items in a TestLayer, either from
 * JSON or from a dictionary through the factory. It then runs frames and reads pixels, item
 * positions, sent messages or private rectangles. Input comes from layer.Click, from real mouse
 * events sent through GameRunner.Xdotool, or from keys added to GameRunner.HeldKeys for one frame.
 */
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main;
using Evlalin.Main.Menus;
using Evlalin.Main.Menus.CommandMenus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Evlalin.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Builds a TextMenuItem config. The extra text is pasted right after the Text value, so it
        /// must begin with a comma.
        /// </summary>
        private static string Text(string text, string extra = "")
        {
            return @"{ ""ObjectType"": ""Evlalin.Main.Menus.TextMenuItem"", ""Args"": { ""SpriteFontName"": ""Font1"", ""Text"": """ + text + @"""" + extra + " } }";
        }

        [Fact]
        public void APanelSitsOnTheMenuGridByItsAlignmentWithItsBordersAndStacksItsChildren()
        {
            var layer = new TestLayer();
            var panel = layer.Create<InGameMenuBase>(@"{ ""ObjectType"": ""Evlalin.Main.Menus.InGameMenuBase"",
                ""Args"": { ""ColWidthCount"": ""3"", ""HorizontalAlign"": ""Right"", ""VerticalAlign"": ""Bottom"", ""BackgroundTexture"": ""Navy"",
                    ""BoarderTexture"": ""White"", ""BoarderWidth"": ""4"", ""BoarderTop"": ""10"", ""BoarderBottom"": ""2"" },
                ""Children"": [ " + Text("one") + ", " + Text("two") + " ] }");
            var items = panel.GetChildren().Cast<TextMenuItem>().ToArray();
            // Three of the twelve 66-pixel columns, right-aligned: 800 - 198, plus the left border.
            Assert.Equal(800 - 198 + 4 + 5, items[0].X);
            // Each child sits below the one before it, with 5 pixels between them.
            Assert.Equal(items[0].Y + items[0].GetHeight() + 5, items[1].Y);
            // The top-left and bottom-left corner rectangles take their heights from BoarderTop
            // and BoarderBottom.
            Assert.Equal(10, ((Rectangle)TestLayer.Field(panel, "_boarderTLDrawRec")).Height);
            Assert.Equal(2, ((Rectangle)TestLayer.Field(panel, "_boarderBLDrawRec")).Height);
            // The bottom band follows the last item and one bottom padding.
            Assert.Equal(items[1].Y + items[1].GetHeight() + 5, ((Rectangle)TestLayer.Field(panel, "_boarderBottomDrawRec")).Y);

            layer.Frames();
            var top = (Rectangle)TestLayer.Field(panel, "_boarderTopDrawRec");
            // The top band shows the border texture and the area just below it shows the
            // background. Ten pixels left of the band lies outside the panel.
            Assert.Equal(Color.White, layer.Pixel(top.X + 1, top.Y + 1));
            Assert.Equal(Color.Navy, layer.Pixel(top.X + 1, top.Bottom + 1));
            Assert.Equal(Color.Black, layer.Pixel(top.X - 10, top.Bottom + 1));
        }

        [Fact]
        public void TextItemsShowTheirTextInTheirColourAndAlignmentAndWatchersFillTheirFormat()
        {
            var layer = new TestLayer();
            var panel = layer.Create<InGameMenuBase>(@"{ ""ObjectType"": ""Evlalin.Main.Menus.InGameMenuBase"", ""Args"": { ""ColWidthCount"": ""6"" },
                ""Children"": [ " + Text("right", @", ""MenuHorAlignment"": ""Right"", ""Color"": ""Yellow""") + @",
                    { ""ObjectType"": ""Evlalin.Main.Menus.TextWatcherMenuItem"", ""Args"": { ""SpriteFontName"": ""Font1"", ""Text"": ""Cash {0} Day {1}"",
                        ""MsgWatchers"": ""[\""Cash;Balance;0\"", \""Day;Number\""]"" } } ] }");
            var right = (TextMenuItem)panel.GetChildren()[0];
            var watcher = (TextWatcherMenuItem)panel.GetChildren()[1];
            // A six-column panel reaches 5 + 6 * 66 = 401, and the right-aligned item ends 10
            // pixels short of that, at 391.
            Assert.Equal(5 + 6 * 66 - 10, right.X + right.GetWidth());
            // Each watcher reads title;value name, with an optional third part shown until a
            // message arrives. Cash shows its default 0, while Day has no default and shows
            // nothing.
            Assert.Equal("Cash 0 Day ", watcher.Text);

            // The message's title picks the watcher, and the named argument fills that watcher's
            // place in the format.
            layer.Disbatch("Bank", "All", "Cash", new Dictionary<string, object>() { { "Balance", "12" } });
            layer.Disbatch("Clock", "All", "Day", new Dictionary<string, object>() { { "Number", "3" } });
            Assert.Equal("Cash 12 Day 3", watcher.Text);

            layer.Frames();
            // Glyphs cover only part of the item, so the test counts yellow pixels instead of
            // checking a single one.
            var yellow = 0;
            for (int x = right.X; x < right.X + right.GetWidth(); x++)
                for (int y = right.Y; y < right.Y + right.GetHeight(); y++)
                    yellow += layer.Pixel(x, y) == Color.Yellow ? 1 : 0;
            Assert.True(yellow > 10);
        }

        /// <summary>
        /// Builds a button straight from a dictionary, with CommandMsg as a MessageArgs object
        /// rather than JSON. The extra value sets RequireRequiredFields to "" or "true".
        /// </summary>
        private static BtnMenuItem Button(TestLayer layer, string extra = "")
        {
            return (BtnMenuItem)layer.Factory.CreateObject<BtnMenuItem>(new Dictionary<string, object>()
            {
                { "X", "100" }, { "Y", "100" }, { "Width", "100" }, { "Height", "40" }, { "SpriteFontName", "Font1" }, { "Text", "Go" },
                { "NormalTexture", "Gray" }, { "PushedTexture", "Yellow" }, { "SelectedTexture", "Lime" }, { "DisabledTexture", "Red" },
                { "CommandName", "go" }, { "BroadcastMsg", "true" }, { "CommandMsg", new MessageArgs() { From = "btn", To = "All", Title = "Go" } },
                { "RequireRequiredFields", extra }
            });
        }

        [Fact]
        public void AButtonLooksPushedThenSelectedAndAClickOrEnterSendsItsCommand()
        {
            var layer = new TestLayer();
            var button = Button(layer);
            layer.Frames();
            Assert.Equal(Color.Gray, layer.Pixel(105, 105));

            // Held down, the button stays pushed; the release selects it.
            GameRunner.Xdotool(string.Format("mousemove {0} {1} mousedown 1", layer.WindowBounds.X + 110, layer.WindowBounds.Y + 110));
            // The mouseup sits in finally so the real mouse button is never left held down if an
            // assertion fails.
            try
            {
                layer.Frames(3);
                Assert.False(button.Selected);
                Assert.Equal(Color.Yellow, layer.Pixel(105, 105));
            }
            finally
            {
                GameRunner.Xdotool("mouseup 1");
            }
            layer.Frames(2);
            Assert.True(button.Selected);
            Assert.Equal(Color.Lime, layer.Pixel(105, 105));
            // The release sends the Go command exactly once.
            Assert.Single(layer.Messages, m => m.Title == "Go");

            // Clearing Selected by hand sends nothing more.
            button.Selected = false;
            layer.Frames();
            Assert.Single(layer.Messages, m => m.Title == "Go");
            // Holding Enter for one frame selects the button again and sends a second Go. Removing
            // the key in finally keeps it from staying held for later tests.
            var keys = GameRunner.HeldKeys;
            keys.Add(Keys.Enter);
            try
            {
                layer.Frames();
            }
            finally
            {
                keys.Remove(Keys.Enter);
            }
            Assert.True(button.Selected);
            Assert.Equal(2, layer.Messages.Count(m => m.Title == "Go"));

            // Without RequireRequiredFields, missing fields leave the button looking as it was.
            button.AllRequiredFields = false;
            layer.Frames();
            Assert.Equal(Color.Lime, layer.Pixel(105, 105));
            // The guarded button covers the same rectangle and switches to its disabled texture
            // when fields are missing.
            var guarded = Button(layer, "true");
            guarded.AllRequiredFields = false;
            layer.Frames();
            Assert.Equal(Color.Red, layer.Pixel(105, 105));
        }

        [Fact]
        public void ImagesShowAndAStackedItemLaysThemSideBySideAndShowsItselfSelected()
        {
            var layer = new TestLayer();
            // Each image is 40 by 30 pixels.
            string Image(string color) => @"{ ""ObjectType"": ""Evlalin.Main.Menus.ImageMenuItem"", ""Args"": { ""Image"": """ + color + @""", ""Width"": ""40"", ""Height"": ""30"" } }";
            var panel = layer.Create<InGameMenuBase>(@"{ ""ObjectType"": ""Evlalin.Main.Menus.InGameMenuBase"", ""Args"": { ""ColWidthCount"": ""6"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Main.Menus.HorStackedMenuItem"", ""Args"": { ""CommandName"": ""pick"", ""SelectedTexture"": ""Lime"", ""Spacing"": 10 },
                    ""Children"": [ " + Image("Red") + ", " + Image("Blue") + " ] } ] }");
            var stack = (HorStackedMenuItem)panel.GetChildren()[0];
            var images = stack.GetChildren();
            // The second image starts 5 pixels after the first one's 40-pixel width, so x + 42
            // falls in the gap between them.
            Assert.Equal(images[0].X + 40 + 5, images[1].X);
            layer.Frames();
            Assert.Equal(Color.Red, layer.Pixel(images[0].X + 5, images[0].Y + 5));
            Assert.Equal(Color.Blue, layer.Pixel(images[1].X + 5, images[1].Y + 5));
            Assert.Equal(Color.Black, layer.Pixel(images[0].X + 42, images[0].Y + 5));

            // Once the stack is selected, its SelectedTexture fills that gap.
            layer.Click(images[0].X + 5, images[0].Y + 5, 1);
            Assert.True(stack.Selected);
            Assert.Equal(Color.Lime, layer.Pixel(images[0].X + 42, images[0].Y + 5));
        }

        [Fact]
        public void AStackedItemGivenItsChildrenAfterItIsBuiltIsClickedWhereItShowsAndBroadcastsItsCommand()
        {
            var layer = new TestLayer();
            layer.FitTo(800, 600);
            // No width or height is given here, and the image is added only after the stack is
            // built; the click below checks that it still lands on what is shown.
            var stack = (HorStackedMenuItem)layer.Factory.CreateObject<HorStackedMenuItem>(new Dictionary<string, object>()
            {
                { "X", "100" }, { "Y", "100" }, { "CommandName", "pick" }, { "BroadcastMsg", "true" },
                { "CommandMsg", new MessageArgs() { From = "stack", To = "All", Title = "Picked" } }
            });
            stack.AddChild(layer.Factory.CreateObject<ImageMenuItem>(new Dictionary<string, object>() { { "Image", "Red" }, { "Width", "40" }, { "Height", "30" } }));
            layer.Frames();
            // The native point (105, 105) shows 60 pixels lower in this window.
            layer.Click(105, 165, 1);
            Assert.True(stack.Selected);
            Assert.Single(layer.Messages, m => m.Title == "Picked");
        }

        [Fact]
        public void ACommandMenuReportsTheClickedItemAfterItsDelayAndClearRearmsIt()
        {
            var layer = new TestLayer();
            // Each SelectableTextMenuItem uses its own text as its CommandName, so ChoiceName
            // tells which item was clicked.
            string Item(string name) => @"{ ""ObjectType"": ""Evlalin.Main.Menus.CommandMenus.SelectableTextMenuItem"", ""Args"": { ""SpriteFontName"": ""Font1"", ""Text"": """ + name + @""", ""CommandName"": """ + name + @""" } }";
            var menu = layer.Create<VerticalCommandMenu>(@"{ ""ObjectType"": ""Evlalin.Main.Menus.VerticalCommandMenu"", ""Args"": { ""ColWidthCount"": ""4"", ""InputDelay"": ""400"" },
                ""Children"": [ " + Item("yes") + ", " + Item("no") + " ] }");
            var no = (SelectableTextMenuItem)menu.GetChildren()[1];
            layer.Frames();
            // This click comes right after the first frame, inside the 400 ms InputDelay, so it is
            // ignored.
            layer.Click(no.X + 3, no.Y + 3);
            Assert.Null(menu.ChoiceName);
            layer.Frames(10);
            // Ten frames later the delay has passed and the same click counts.
            layer.Click(no.X + 3, no.Y + 3);
            Assert.Equal("no", menu.ChoiceName);
            // Clear forgets the choice, and the menu waits out its delay again before the next
            // click.
            menu.Clear();
            Assert.Null(menu.ChoiceName);
            layer.Frames(10);
            var yes = (SelectableTextMenuItem)menu.GetChildren()[0];
            layer.Click(yes.X + 3, yes.Y + 3);
            Assert.Equal("yes", menu.ChoiceName);
        }

        [Fact]
        public void AMultiMenuCountsToggleGroupsEnablesConfirmWhenRequiredGroupsAreFilledAndClearForgetsThePicks()
        {
            var layer = new TestLayer();
            // Both toggles share the colour group, which allows one pick and must be filled.
            string Toggle(string name) => @"{ ""ObjectType"": ""Evlalin.Main.Menus.CommandMenus.ImageToggleMenuItem"", ""Args"": { ""Name"": """ + name +
                @""", ""NormalImage"": ""Gray"", ""SelectedImage"": ""Lime"", ""ToggleGroup"": ""colour"", ""Width"": ""30"", ""Height"": ""30"" } }";
            var menu = layer.Create<VerticalMultiCommandMenu>(@"{ ""ObjectType"": ""Evlalin.Main.Menus.CommandMenus.VerticalMultiCommandMenu"",
                ""Args"": { ""ColWidthCount"": ""4"", ""ToggleCount:colour"": ""1"", ""ToggleRequired:colour"": ""true"" },
                ""Children"": [ " + Toggle("red") + ", " + Toggle("blue") + " ] }");
            // The confirm button requires the required fields and is added as a child of the menu,
            // so its state follows the colour group.
            var confirm = Button(layer, "true");
            menu.AddChild(confirm);
            IGameObject red = menu.GetChildren()[0], blue = menu.GetChildren()[1];
            Color At(IGameObject item) => layer.Pixel(item.X + 3, item.Y + 3);
            // The confirm button is sampled and clicked inside its private _drawRec.
            var confirmRec = (Rectangle)TestLayer.Field(confirm, "_drawRec");
            void Pick(IGameObject item)
            {
                // Each pick first waits 300 ms of real time, so the clicks are spaced apart.
                System.Threading.Thread.Sleep(300);
                layer.Click(item.X + 10, item.Y + 10, 1);
            }

            layer.Frames();
            // Nothing is picked yet, so the confirm button shows its disabled red.
            Assert.Equal(Color.Red, layer.Pixel(confirmRec.X + 3, confirmRec.Y + 3));
            Pick(red);
            Assert.Equal(Color.Lime, At(red));
            Assert.Equal(Color.Gray, layer.Pixel(confirmRec.X + 3, confirmRec.Y + 3));
            // The group allows only one pick, so picking blue drops red.
            Pick(blue);
            Assert.Equal(Color.Gray, At(red));
            Assert.Equal(Color.Lime, At(blue));
            // Confirming reports the button's command name, plus the group's pick by toggle name.
            layer.Click(confirmRec.X + 10, confirmRec.Y + 10);
            Assert.Equal("go", menu.ChoiceName);
            Assert.Equal("blue", menu.Options["colour"]);

            // Clear forgets the picks, so the confirm button is disabled again.
            menu.Clear();
            layer.Frames();
            Assert.Null(menu.ChoiceName);
            Assert.Equal(Color.Gray, At(blue));
            Assert.Equal(Color.Red, layer.Pixel(confirmRec.X + 3, confirmRec.Y + 3));
        }

        [Fact]
        public void APercentBarFollowsItsValueAtItsStepAndTakesTheBandsTexture()
        {
            var layer = new TestLayer();
            var panel = layer.Create<InGameMenuBase>(@"{ ""ObjectType"": ""Evlalin.Main.Menus.InGameMenuBase"", ""Args"": { ""ColWidthCount"": ""4"" },
                ""Children"": [ { ""ObjectType"": ""Evlalin.Main.Menus.PercentBar"", ""Args"": { ""Height"": ""10"", ""Step"": ""100"",
                    ""GoodTexture"": ""Green"", ""WarningTexture"": ""Orange"", ""CriticalTexture"": ""Red"", ""LowGoodPercent"": ""60"", ""LowWarningPercent"": ""25"",
                    ""ValueUpdateMsg"": ""{ \""Title\"": \""Health\"", \""ValueName\"": \""Value\"" }"" } },
                  { ""ObjectType"": ""Evlalin.Main.Menus.PercentBar"", ""Args"": { ""Height"": ""10"", ""Step"": ""100"",
                    ""GoodTexture"": ""Green"", ""WarningTexture"": ""Orange"", ""LowGoodPercent"": ""60"", ""LowWarningPercent"": ""25"",
                    ""ValueUpdateMsg"": ""{ \""Title\"": \""Health\"", \""ValueName\"": \""Value\"" }"" } } ] }");
            var bar = (PercentBar)panel.GetChildren()[0];
            var noCritical = (PercentBar)panel.GetChildren()[1];
            // FastSetValue sets 100 of 100 at once without stepping, so both bars start full.
            noCritical.Total = 100;
            noCritical.FastSetValue(100);
            bar.Total = 100;
            bar.FastSetValue(100);
            layer.Frames();
            Assert.Equal(Color.Green, layer.Pixel(8, 8));
            // This point lies near the right end of a four-column panel: 5 + 4 * 66 - 11 = 258.
            Assert.Equal(Color.Green, layer.Pixel(5 + 4 * 66 - 11, 8));

            // Both bars listen for Health messages and read their Value.
            layer.Disbatch("Hero", "All", "Health", new Dictionary<string, object>() { { "Value", 20 } });
            layer.Frames(10);
            // After ten frames the bar has stepped part of the way down into the warning band,
            // between 60 and 25 percent, and no longer reaches the right end.
            Assert.Equal(Color.Orange, layer.Pixel(8, 8));
            Assert.Equal(Color.Black, layer.Pixel(5 + 4 * 66 - 11, 8));
            layer.Frames(10);
            // Ten frames more and it has reached 20, below 25 percent, so it shows the critical
            // texture.
            Assert.Equal(Color.Red, layer.Pixel(8, 8));
            Assert.Equal(20, bar.CurrentValue);
            // Without a critical texture the warning band reaches down to 0.
            Assert.Equal(Color.Orange, layer.Pixel(8, 8 + 15));
        }

        [Fact]
        public void AMessageBoxWrapsSentTextOverItsLinesAndClears()
        {
            var layer = new TestLayer();
            var box = layer.Create<MessageDisplayBox>(@"{ ""ObjectType"": ""Evlalin.Main.Menus.MessageDisplayBox"",
                ""Args"": { ""SpriteFontName"": ""Font1"", ""LineCount"": ""3"", ""ColWidthCount"": ""3"", ""DisplayMsgMsg"": ""{ \""Title\"": \""Say\"", \""ValueName\"": \""Text\"" }"" } }");
            // Lines reads the text of every line item the box holds.
            string[] Lines() => box.GetChildren().Cast<TextMenuItem>().Select(l => l.Text).ToArray();
            box.SendMessage("The quick brown fox jumps over the lazy dog");
            var lines = Lines().Where(l => l != "").ToArray();
            Assert.True(lines.Length > 1);
            // Joining the trimmed lines gives back the sentence, so wrapping breaks only at spaces
            // and drops no words.
            Assert.Equal("The quick brown fox jumps over the lazy dog", string.Join(" ", lines.Select(l => l.Trim())));
            box.ClearMessages();
            // ClearMessages keeps the line items but empties their text.
            Assert.All(Lines(), l => Assert.Equal("", l));
            // A Say message carries its Text to the first line.
            layer.Disbatch("Npc", "All", "Say", new Dictionary<string, object>() { { "Text", "Hi" } });
            Assert.Equal("Hi", Lines()[0]);
        }
    }
}
