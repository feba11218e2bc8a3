/*
 * Contract for a player that plays, pauses or stops a playlist and reports its state, position,
 * total length and time left.
 */
using Evlalin.Main;
using System;

namespace Evlalin.Playback
{
    public interface IMediaPlayer
    {
        void Play(IPlaylist playlist = null);
        void Paused();
        void Stop();

        PlayerStates GetPlayerState();

        TimeSpan GetPosition();
        TimeSpan GetDuration();
        TimeSpan GetTimeLeft();
    }
}
