/*
 * Forwards every sound-bank call to the wrapped bank, and records in call order the name passed to
 * each PlaySound and PlayMusic call. Tests can then check which sounds and tracks a layer
 * triggered. Volumes and music state pass straight through. Lasting sounds are created but never
 * recorded.
 */
using System.Collections.Generic;
using Evlalin.Main.Audio;

namespace Evlalin.Tests
{
    /// <summary>
    /// Notes the name of every sound and track a layer plays, and plays it through the layer's
    /// own bank.
    /// </summary>
    public class SoundLog : ISoundBank
    {
        private readonly ISoundBank _bank;

        /// <summary>
        /// One list for both sound and track names; repeats are kept in the order played.
        /// </summary>
        public List<string> Played { get; } = new List<string>();

        public SoundLog(ISoundBank bank)
        {
            _bank = bank;
        }

        public float MusicVolume { get { return _bank.MusicVolume; } set { _bank.MusicVolume = value; } }
        public float SfxVolume { get { return _bank.SfxVolume; } set { _bank.SfxVolume = value; } }

        public void PlaySound(string name, float volume = 1, float pitch = 0, float pan = 0)
        {
            // The name is added before forwarding, so it is logged even if the wrapped bank then
            // throws.
            Played.Add(name);
            _bank.PlaySound(name, volume, pitch, pan);
        }

        public LastingSound CreateLastingSound(string name, bool loop = true)
        {
            return _bank.CreateLastingSound(name, loop);
        }

        public void PlayMusic(string name, float volume = 1)
        {
            Played.Add(name);
            _bank.PlayMusic(name, volume);
        }

        public void StopMusic() { _bank.StopMusic(); }
        public bool IsMusicPlaying() { return _bank.IsMusicPlaying(); }
        public string CurrentMusicTrack() { return _bank.CurrentMusicTrack(); }
    }
}
