/*
 * Named object that writes its state to a string and restores it from one.
 */
using System;

namespace Evlalin.Main.SaveGame
{
	public interface ISaveable
	{
		String  Name { get; }
		String 	Save ();
		void	Load (String saveData);
	}
}
