/*
 * Gives a menu item a read-write flag, AllRequiredFields, for other code to set.
 */
namespace Evlalin.Main.Menus.CommandMenus
{
	public interface IDependentMenuItem
	{
		bool AllRequiredFields {
			get;
			set;
		}
	}
}
