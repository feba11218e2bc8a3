using Evlalin.Main;

namespace Evlalin.Dialog
{
	/// <summary>
	/// This is the equivalent to a type in your data table.
	/// You will have many versions of the same Dialog with different IDs but the same structure.
	/// </summary>
	public interface IDialog : IDataObject
	{
		string ID { get; }
		string PreferedImg { get; }
		double DisplayTime { get; }
		string Read { get; }
		double DelayBefore { get; }
		double DelayAfter { get; }
		double OptionTimeLimit { get; }
		bool IsEntryPoint { get; }
		/// <summary>
		/// Identifies the line that follows this one within the same conversation.
		/// </summary>
		string NextDialogID { get; }
		string Result { get; }

		/// <summary>
		/// Returns the selectable replies shown for this line; the data object defines their count
		/// and order.
		/// </summary>
		IDialogOption[] GetDialogOptions();
	}
}
