/*
 * Declares the audio contract: separate music and effect volumes, one-shot named sound effects,
 * looping sounds returned as LastingSound objects, and start, stop and query of a named music
 * track.
 */
using System;
namespace Evlalin.Main.Audio
{
	public interface ISoundBank
	{
		float		MusicVolume{ get; set; }
		float		SfxVolume{ get; set;}

		void		PlaySound(String name, float volume = 1.0f, float pitch = 0.0f, float pan =0.0f);
		LastingSound CreateLastingSound(String name, bool loop = true);

		void		PlayMusic(String name, float volume = 1.0f);
		void		StopMusic();
		bool		IsMusicPlaying();

		String		CurrentMusicTrack();
	}
}
