/*
 * Save manager initialized with a layer; lists, saves and loads games by name.
 */
using System;

namespace Evlalin.Main.SaveGame
{
	public interface ISaveManager
	{
		void Initialize (IEvlalinLayer layer);

		String[] ListSavedGames();

		void SaveGame(String saveName);
		void LoadGame(String saveName);
	}
}
