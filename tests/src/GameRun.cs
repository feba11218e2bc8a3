using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Evlalin.Main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Evlalin.Tests
{
    /// <summary>
    /// Starts a program's Game1 on a copy of its shipped data files, then drives its Update and
    /// Draw with game time that advances a fixed step a frame, and its keyboard through the key
    /// list that the platform fills from key events.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public Game Game { get; private set; }
        public EvlalinLayer Layer { get; private set; }
        public List<MessageArgs> Messages { get; } = new List<MessageArgs>();
        public TimeSpan Time { get; private set; }
        public SoundLog Sounds { get; private set; }

        private static List<Keys> _keys
        {
            get { return GameRunner.HeldKeys; }
        }

        public GameRun(string folder, Func<Game> create, params (string from, string to)[] dataChanges)
        {
            var source = Path.Combine(GameRunner.RepoRoot, folder);
            var dir = Directory.CreateTempSubdirectory("game").FullName;
            foreach (var file in Directory.GetFiles(source).Where(f => f.EndsWith(".json") || f.EndsWith(".tmx") || f.EndsWith(".tsx")))
            {
                var text = File.ReadAllText(file);
                foreach (var change in dataChanges)
                    text = text.Replace(change.from, change.to);
                File.WriteAllText(Path.Combine(dir, Path.GetFileName(file)), text);
            }
            Game = GameRunner.Initialize(dir, create);
            _keys.Clear();
            Layer = (EvlalinLayer)Game.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Single(f => typeof(EvlalinLayer).IsAssignableFrom(f.FieldType)).GetValue(Game);
            Layer.OnMessage += Messages.Add;
            Sounds = new SoundLog(Layer.SoundBank);
            typeof(EvlalinLayer).GetProperty("SoundBank").SetValue(Layer, Sounds);
            Time = TimeSpan.FromSeconds(1);
        }

        public IGameObject Find(string name)
        {
            return Layer.Factory.FindGameObjectByName(name);
        }

        public void Frames(int count, int stepMs = 50)
        {
            for (int i = 0; i < count; i++)
            {
                Time += TimeSpan.FromMilliseconds(stepMs);
                var gameTime = new GameTime(Time, TimeSpan.FromMilliseconds(stepMs));
                GameRunner.PumpEvents(Game);
                Invoke("Update", gameTime);
                Invoke("Draw", gameTime);
                typeof(Microsoft.Xna.Framework.Game).GetMethod("EndDraw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, null);
            }
        }

        /// <summary>
        /// Runs frames until a message with the title has arrived since message number since
        /// (by default, from now on), and returns it.
        /// </summary>
        public MessageArgs RunUntil(string title, int maxFrames = 2000, int stepMs = 50, int sleepMs = 0, int? since = null)
        {
            var seen = since ?? Messages.Count;
            for (int i = 0; i <= maxFrames; i++)
            {
                var msg = Messages.Skip(seen).FirstOrDefault(m => m.Title == title);
                if (msg != null)
                    return msg;
                System.Threading.Thread.Sleep(sleepMs);
                Frames(1, stepMs);
            }
            throw new TimeoutException("No message " + title);
        }

        /// <summary>
        /// Waits for the dialog's timed options and returns them, in order.
        /// </summary>
        public Evlalin.Main.Menus.CommandMenus.SelectableTextMenuItem[] Options()
        {
            RunUntil("OptionTimeRemaining");
            var menu = Layer.Factory.FindGameObjectsByType<Evlalin.Main.Menus.VerticalCommandMenu>().Single(m => m.Running);
            return menu.GetChildren().OfType<Evlalin.Main.Menus.CommandMenus.SelectableTextMenuItem>().ToArray();
        }

        /// <summary>
        /// The lines of text the dialog's read box shows.
        /// </summary>
        public string[] ReadText()
        {
            return Find("ReadBox").GetChildren().OfType<Evlalin.Main.Menus.TextMenuItem>().Select(l => l.Text).Where(t => t != "").ToArray();
        }

        public void Hold(Keys key)
        {
            _keys.Add(key);
        }

        public void Release(Keys key)
        {
            _keys.Remove(key);
        }

        /// <summary>
        /// Presses the left mouse button at a point of the window for a few frames, through the
        /// display server, so the game reads it as a player's click.
        /// </summary>
        public void Click(Point point)
        {
            var bounds = Game.Window.ClientBounds;
            GameRunner.Xdotool(string.Format("mousemove {0} {1} mousedown 1", bounds.X + point.X, bounds.Y + point.Y));
            Frames(3);
            GameRunner.Xdotool("mouseup 1");
            Frames(1);
        }

        private void Invoke(string method, GameTime gameTime)
        {
            Game.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, new object[] { gameTime });
        }

        public void Dispose()
        {
            _keys.Clear();
            Game.Exit();
        }
    }
}
