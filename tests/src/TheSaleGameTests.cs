using TheSale.Windows;
using Xunit;

namespace Evlalin.Tests
{
    public class TheSaleGameTests
    {
        [Fact]
        public void GameStartsAndRunsFrames()
        {
            using (var game = GameRunner.Start("010_TheSaleWindows", () => new Game1()))
            {
                GameRunner.Frames(game, 10);
            }
        }
    }
}
