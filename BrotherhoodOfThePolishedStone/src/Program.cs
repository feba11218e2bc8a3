using System;

namespace BrotherhoodOfThePolishedStone
{
    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The using block disposes the game and its content when Run returns.
            using (var game = new Game1())
                game.Run();
        }
    }
}
