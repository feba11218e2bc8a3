namespace Evlalin.Main.Menus
{
	// Basic menu item that just needs to display stuff
	public interface IMenuItem
	{
		int GetHeight();
		int GetWidth();

		/// <summary>
		/// The available width is passed with the position, separate from the item's own GetWidth.
		/// </summary>
		void SetPosition(int x, int y, int availableWidth);
	}
}
