namespace Evlalin.Main.Menus.MenuScreens
{
    /// <summary>
    /// Marks a game object that is a whole menu screen.
    /// </summary>
    public interface IMenuScreen
    {
    }
}
