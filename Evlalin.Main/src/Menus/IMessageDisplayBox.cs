/*
 * Game object that takes text messages to show and can clear them.
 */
using System;

using Microsoft.Xna.Framework;

namespace Evlalin.Main.Menus
{
	public interface IMessageDisplayBox : IGameObject
	{
		void	SendMessage( String msg );
		void	ClearMessages();
	}
}
