namespace Evlalin.Dialog
{
	public interface IDialogManager
	{
		/// <summary>
		/// Reports whether a conversation is currently in progress.
		/// </summary>
		bool IsDialogRunning { get; }
		/// <summary>
		/// Starts the conversation.
		/// </summary>
		/// <param name="conversation">If the default conversation will not do, provide a different one.</param>
		void StartConversation(IConversation conversation = null);
		/// <summary>
		/// Ends the running conversation; result is optional and defaults to null.
		/// </summary>
		void StopConversation(string result = null);
	}
}
