using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evlalin.Tests
{
    /// <summary>
    /// Runs a game's own Game1 from the folder that holds its data files, as its start command
    /// does, one frame at a time.
    /// </summary>
    public static class GameRunner
    {
        /// <summary>
        /// Every game made stays referenced until the process ends: a game's graphics and sound
        /// belong to the whole process, so none is disposed or left to the finalizer.
        /// </summary>
        private static readonly List<Game> _games = new List<Game>();

        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "Directory.Build.props")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static T Start<T>(string gameFolder, Func<T> create) where T : Game
        {
            Directory.SetCurrentDirectory(Path.Combine(RepoRoot, gameFolder));
            var game = create();
            _games.Add(game);
            game.RunOneFrame();
            return game;
        }

        /// <summary>
        /// Sets the game up as its first frame does (device, Initialize, LoadContent) without
        /// running an Update, so the caller can watch from the first message on.
        /// </summary>
        public static T Initialize<T>(string gameFolder, Func<T> create) where T : Game
        {
            Directory.SetCurrentDirectory(Path.Combine(RepoRoot, gameFolder));
            var game = create();
            _games.Add(game);
            typeof(Game).GetMethod("DoInitialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);
            return game;
        }

        /// <summary>
        /// The list of held keys that MonoGame's keyboard state reads, which its platform fills
        /// from key events.
        /// </summary>
        public static List<Microsoft.Xna.Framework.Input.Keys> HeldKeys
        {
            get { return (List<Microsoft.Xna.Framework.Input.Keys>)typeof(Microsoft.Xna.Framework.Input.Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>
        /// The platform's event pump, as its run loop calls it before each frame.
        /// </summary>
        public static void PumpEvents(Game game)
        {
            var platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
        }

        /// <summary>
        /// Sends pointer input through the display server.
        /// </summary>
        public static void Xdotool(string args)
        {
            System.Diagnostics.Process.Start("xdotool", args).WaitForExit();
        }

        public static void Frames(Game game, int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }
    }
}
