namespace Evlalin.Main.Menus.CommandMenus
{
	public enum ToggleMenuItemState
	{
		Normal,
		Selected,
		Disabled
	}

	public interface IToggleMenuItem : IMenuItem
	{
		/// <summary>
		/// CurState is settable, so Selected or Disabled can be assigned from outside the item.
		/// </summary>
		ToggleMenuItemState CurState { get; set; }

		// Returns which group of toggles this item belongs to
		// Only one item within a group can be selected at a time
		string ToggleGroup { get; }

		// Text associated with the choice
		string Value { get; }
	}
}
