/*
 * Tests MediaPlayer, MediaPlaylist and SlideMedia. It covers how a player is started by a trigger
 * message, a PlaybackStart message or its StartMsg, how it pauses, resumes and reports its times,
 * and how it announces a playlist's end. Player loads the Slides config, a two-slide playlist plus
 * a player, into a TestLayer. Here thirty frames move the play position by one second. Slides are
 * checked by reading pixels at the middle of the screen and by logging sound cues through
 * SoundLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main;
using Evlalin.Main.Playback;
using Evlalin.Main.Playback.Media;
using Microsoft.Xna.Framework;
using Xunit;

namespace Evlalin.Tests
{
    public class PlaybackTests
    {
        /// <summary>
        /// Show holds two 2-second slides, one given in seconds by Duration and one in milliseconds
        /// by DurationMs. Player starts Show when a Curtain message arrives, through its
        /// PlaylistMsg:Show argument.
        /// </summary>
        private const string Slides = @"{ ""Show"": { ""ObjectType"": ""Evlalin.Main.Playback.MediaPlaylist"", ""Args"": { ""Name"": ""Show"" }, ""Children"": [
                { ""ObjectType"": ""Evlalin.Main.Playback.Media.SlideMedia"", ""Args"": { ""TextureName"": ""Red"", ""Duration"": ""2"" } },
                { ""ObjectType"": ""Evlalin.Main.Playback.Media.SlideMedia"", ""Args"": { ""TextureName"": ""Blue"", ""DurationMs"": ""2000"" } } ] },
            ""Player"": { ""ObjectType"": ""Evlalin.Main.Playback.MediaPlayer"", ""Args"": { ""Name"": ""Player"", ""PlaylistMsg:Show"": ""{ \""Title\"": \""Curtain\"" }"" } } }";

        private static (TestLayer, MediaPlayer) Player()
        {
            var layer = new TestLayer();
            layer.LoadGameObjectConfigs(Slides);
            // The player is fetched by its config name.
            return (layer, (MediaPlayer)layer.GetObjectByConfigName("Player"));
        }

        [Fact]
        public void APlaylistPlaysOnItsTriggerPausesAndResumesInPlaceReportsItsTimesAndAnnouncesItsEnd()
        {
            var (layer, player) = Player();
            layer.Disbatch("Stage", "All", "Curtain", null);
            layer.Frames();
            Assert.Equal(PlayerStates.Playing, player.GetPlayerState());
            Assert.Equal(Color.Red, layer.Pixel(400, 240));
            // The duration is the sum of both slides: 2 + 2 = 4 seconds.
            Assert.Equal(TimeSpan.FromSeconds(4), player.GetDuration());

            layer.Frames(30);
            Assert.Equal(TimeSpan.FromSeconds(1), player.GetPosition());
            // Paused holds the position steady through 40 frames.
            player.Paused();
            layer.Frames(40);
            Assert.Equal(TimeSpan.FromSeconds(1), player.GetPosition());
            Assert.Equal(TimeSpan.FromSeconds(2), player.GetTimeLeft());
            player.Play();
            layer.Frames(10);
            // Play resumes where it paused, not from the start: ten frames on, the first slide
            // still shows, and twelve more bring up the second.
            Assert.Equal(Color.Red, layer.Pixel(400, 240));
            layer.Frames(12);
            Assert.Equal(Color.Blue, layer.Pixel(400, 240));
            Assert.Equal(TimeSpan.FromSeconds(2), player.GetPosition());
            Assert.Equal(TimeSpan.FromSeconds(1), player.GetTimeLeft());

            layer.Frames(40);
            // Forty more frames finish the playlist, stop the player and send one PlaylistFinished
            // from MediaPlayer to All.
            Assert.Equal(PlayerStates.Stopped, player.GetPlayerState());
            var end = layer.Messages.Single(m => m.Title == "PlaylistFinished");
            Assert.Equal(("MediaPlayer", "All"), (end.From, end.To));
        }

        [Fact]
        public void APlaylistPlaysFromAStartMessageByObjectOrConfigNameOrFromTheStartMsg()
        {
            var (layer, player) = Player();
            // A PlaybackStart with no playlist leaves the player stopped.
            layer.Disbatch("Test", "Player", "PlaybackStart", null);
            Assert.Equal(PlayerStates.Stopped, player.GetPlayerState());
            var empty = new MediaPlaylist(new Dictionary<string, object>() { { "Name", "Empty" } }, layer);
            // An empty playlist finishes at once and is still announced.
            layer.Disbatch("Test", "Player", "PlaybackStart", new Dictionary<string, object>() { { "Playlist", empty } });
            layer.Frames(2);
            Assert.Single(layer.Messages, m => m.Title == "PlaylistFinished");

            // PlaylistConfig names a playlist by its config name instead of passing the object
            // itself.
            layer.Disbatch("Test", "Player", "PlaybackStart", new Dictionary<string, object>() { { "PlaylistConfig", "Show" } });
            layer.Frames();
            Assert.Equal(Color.Red, layer.Pixel(400, 240));

            var cued = (MediaPlayer)layer.Factory.CreateObject<MediaPlayer>(new Dictionary<string, object>()
            {
                { "Name", "Cued" }, { "Playlist", layer.GetObjectByConfigName("Show") },
                { "StartMsg", new MessageArgs() { Title = "Action", Args = new Dictionary<string, object>() { { "Scene", "1" } } } }
            });
            // The StartMsg starts the player only when the message's args match: Scene null does
            // not, while Scene "1" does.
            layer.Disbatch("Director", "All", "Action", new Dictionary<string, object>() { { "Scene", null } });
            Assert.Equal(PlayerStates.Stopped, cued.GetPlayerState());
            layer.Disbatch("Director", "All", "Action", new Dictionary<string, object>() { { "Scene", "1" } });
            Assert.Equal(PlayerStates.Playing, cued.GetPlayerState());

            // A player with no playlist ends at once.
            var bare = (MediaPlayer)layer.Factory.CreateObject<MediaPlayer>(new Dictionary<string, object>() { { "Name", "Bare" } });
            bare.Play();
            layer.Frames();
            Assert.Equal(PlayerStates.Stopped, bare.GetPlayerState());
        }

        [Fact]
        public void AManualStopAnnouncesAnUnfinishedEndEachTimeAndLeavesTheConfiguredEndMessageAsItWas()
        {
            var (layer, _) = Player();
            // This player's end message carries its own k argument.
            var player = (MediaPlayer)layer.Factory.CreateObject<MediaPlayer>(new Dictionary<string, object>()
            {
                { "Name", "Ended" }, { "Playlist", layer.GetObjectByConfigName("Show") },
                { "EndBroadcastMessage", new MessageArgs() { From = "MediaPlayer", To = "All", Title = "PlaylistFinished", Args = new Dictionary<string, object>() { { "k", "v" } } } }
            });
            // Stopping by hand twice sends two ends that add NotFinished. The full play afterwards
            // must send only the configured args, which shows the added key was never kept in the
            // configured message.
            for (int i = 0; i < 2; i++)
            {
                player.Play();
                layer.Frames();
                player.Stop();
            }
            player.Play();
            layer.Frames(90);
            var ends = layer.Messages.Where(m => m.Title == "PlaylistFinished").ToList();
            Assert.Equal(3, ends.Count);
            Assert.All(ends.Take(2), m => Assert.Equal(new Dictionary<string, object>() { { "k", "v" }, { "NotFinished", null } }, m.Args));
            Assert.All(ends, m => Assert.Equal("MediaPlayer", m.From));
            Assert.Equal(new Dictionary<string, object>() { { "k", "v" } }, ends[2].Args);
        }

        [Fact]
        public void ASlideShowsItsTextureAndColouredTextAndFiresItsSoundAndMessageCues()
        {
            var layer = new TestLayer();
            var sounds = new SoundLog(layer.SoundBank);
            // SoundLog wraps the layer's sound bank and is put in place by reflection on
            // EvlalinLayer's SoundBank property, so the slide's sound cues get logged.
            typeof(EvlalinLayer).GetProperty("SoundBank").SetValue(layer, sounds);
            // The SFX key plays its sound 100 ms into the slide, and the MSG key sends its message
            // at 300 ms.
            var slide = new SlideMedia(new Dictionary<string, object>()
            {
                { "TextureName", "Navy" }, { "Duration", "1" }, { "Text", "HELLO" }, { "Font", "Font1" }, { "FontColor", "Yellow" },
                { "SFX:SFX\\Opening", "100" }, { "MSG:300", "{ \"From\": \"Slide\", \"To\": \"All\", \"Title\": \"Cue\" }" }
            }, layer);
            var playlist = new MediaPlaylist(new Dictionary<string, object>(), layer);
            playlist.Children.Add(slide);
            layer.Factory.CreateObject<MediaPlayer>(new Dictionary<string, object>() { { "Name", "Player" } });
            layer.Disbatch("Test", "Player", "PlaybackStart", new Dictionary<string, object>() { { "Playlist", playlist } });
            layer.Frames(2);
            // A Duration of "1" is read as seconds and kept as 1000 milliseconds.
            Assert.Equal(1000, slide.Duration);
            // Two frames in, the 100 ms sound cue has not fired yet.
            Assert.Empty(sounds.Played);
            Assert.Equal(Color.Navy, layer.Pixel(10, 10));
            // Yellow text over the navy slide is counted along the middle row rather than checked
            // at a single pixel.
            var yellow = 0;
            for (int x = 350; x < 450; x++)
                yellow += layer.Pixel(x, 240) == Color.Yellow ? 1 : 0;
            Assert.True(yellow > 3);

            layer.Frames(2);
            // Two more frames pass the sound cue but not yet the message cue at 300 ms.
            Assert.Equal(new[] { "SFX\\Opening" }, sounds.Played);
            Assert.DoesNotContain(layer.Messages, m => m.Title == "Cue");
            layer.Frames(4);
            // Four frames later the message cue has fired once, sent from the sender its From
            // names.
            Assert.Single(layer.Messages, m => m.Title == "Cue" && m.From == "Slide");
            // Without a duration, the slide uses DEFAULT_Duration, in seconds, times 1000.
            Assert.Equal(SlideMedia.DEFAULT_Duration * 1000, new SlideMedia(new Dictionary<string, object>() { { "TextureName", "Navy" } }, layer).Duration);
            // A texture the layer cannot find makes construction fail with ArgumentException.
            Assert.Throws<ArgumentException>(() => new SlideMedia(new Dictionary<string, object>() { { "TextureName", "NoSuchTexture" } }, layer));
        }
    }
}
