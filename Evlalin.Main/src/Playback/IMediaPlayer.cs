/*
 * Media player with Playing, Paused and Stopped states; the playlist passed to Play is optional,
 * and times come back as TimeSpan values.
 */
using System;

namespace Evlalin.Main.Playback
{
	public enum PlayerStates
	{
		Playing,
		Paused,
		Stopped
	}

	public interface IMediaPlayer
	{
		void         Play(IPlaylist playlist = null);
		void         Paused();
		void         Stop();
		PlayerStates GetPlayerState();

		TimeSpan     GetPosition();
		TimeSpan     GetDuration();
		TimeSpan     GetTimeLeft();
	}
}
