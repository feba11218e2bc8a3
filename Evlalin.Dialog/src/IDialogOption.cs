/*
 * Describes one selectable dialog option, an IDataObject with an ID and text, returned by
 * IDialog.GetDialogOptions.
 */
using Evlalin.Main;

namespace Evlalin.Dialog
{
	public interface IDialogOption : IDataObject
	{
		string OptionID { get; }
		string Text { get; }
	}
}
