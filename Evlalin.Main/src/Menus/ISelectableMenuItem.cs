namespace Evlalin.Main.Menus
{
	// Menu item that can be selected
	public interface ISelectableMenuItem : IMenuItem
	{
		bool Selected { get; }
		/// <summary>
		/// Both flags are read-only here. Select and Deselect are the only mutators this interface
		/// exposes.
		/// </summary>
		bool JustSelected { get; }

		string CommandName { get; }
		MessageArgs CommandMsg{ get; }

		void Select ();
		void Deselect ();
	}
}
