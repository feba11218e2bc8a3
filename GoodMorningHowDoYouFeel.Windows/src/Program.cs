using System;

namespace GoodMorningHowDoYouFeel.Windows
{
    /// <summary>
    /// Starts the game with a single-threaded apartment, as the window host on Windows requires.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
