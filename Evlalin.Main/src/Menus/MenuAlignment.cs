/*
 * Horizontal and vertical alignment choices, three of each, for menu layout.
 */
namespace Evlalin.Main.Menus
{
	public enum MenuHorAlignment
	{
		Left,
		Center,
		Right
	}

	public enum MenuVertAlignment
	{
		Top,
		Center,
		Bottom
	}
}
