/*
 * Menu game object exposing its choice name and message, a broadcast flag, string options, and
 * Clear.
 */
using System.Collections.Generic;

namespace Evlalin.Main.Menus
{
	public interface ICommandMenu : IGameObject
	{
		bool BroadcastChoice { get; set; }

		string ChoiceName { get;}
		MessageArgs ChoiceMessage { get; }

		Dictionary<string, string> Options { get; }

		void Clear ();
	}
}
