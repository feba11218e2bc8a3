using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;

namespace Evlalin.Main.Audio
{
    /// <summary>
    /// A bank to store sounds, handles global volume management.
    /// </summary>
    public class SoundBank : ISoundBank
    {
        /// <summary>
        /// Both volumes are clamped to 0..1. Music starts at half volume and effects at full.
        /// </summary>
        protected float _MusicVolume = .5f;
        public float MusicVolume { get { return _MusicVolume; }
                                   set
                                   {
                                       if (value > 1)
                                           _MusicVolume = 1;
                                       else if (value < 0)
                                           _MusicVolume = 0;
                                       else
                                           _MusicVolume = value;
                                   }
        }
        protected float _SfxVolume = 1;
        public float SfxVolume { get { return _SfxVolume; } 
                                 set
                                 {
                                     if (value > 1)
                                         _SfxVolume = 1;
                                     else if (value < 0)
                                         _SfxVolume = 0;
                                     else
                                         _SfxVolume = value;
                                 }
        }

        private List<SoundEffect> _soundEffects;

        //Managing Current music
        private SoundEffectInstance _bgMusic = null;
        private string _bgMusicName = null;

        public SoundBank(List<SoundEffect> sounds) 
        {
            _soundEffects = sounds;
        }

        #region Music
        /// <summary>
        /// Plays unique music, if music is already playing, it will end that track.
        /// </summary>
        /// <param name="name">Name of the music track</param>
        public void PlayMusic(string name, float volume = 1f)
        {
            // Only one music instance is kept, so starting a track stops the current one first.
            if (_bgMusic != null)
            {
                _bgMusic.Stop();
                _bgMusic.Dispose();
                _bgMusic = null;
            }
            // Matches on SoundEffect.Name, and the first match wins when names repeat.
            var music = _soundEffects.FirstOrDefault(x => x.Name == name);
            // The name is recorded even when no track matches. In that case CurrentMusicTrack
            // returns it while IsMusicPlaying is false.
            _bgMusicName = name;
            //Have Music, get the instance from it, set loop, set volume. Start playing.
            if (music != null)
            {
                _bgMusic = music.CreateInstance();
                // Volume is fixed at start as MusicVolume × volume, so 0.5 × 1 gives 0.5. A later
                // MusicVolume change does not reach the playing track.
                _bgMusic.Volume = MusicVolume * volume;
                _bgMusic.IsLooped = true;
                _bgMusic.Play();
            }        
        }

        /// <summary>
        /// Stops the playing music track
        /// </summary>
        public void StopMusic()
        {
            // The name is cleared only when an instance exists, so a name recorded for a missing
            // track survives StopMusic.
            if (_bgMusic != null)
            {
                _bgMusic.Stop();
                _bgMusic.Dispose();
                _bgMusic = null;
                _bgMusicName = null;
            }
        }

        /// <summary>
        /// Returns the name of the music track currently playing
        /// </summary>
        public string CurrentMusicTrack()
        {
            return _bgMusicName;
        }

        /// <summary>
        /// Returns true or false depending on if music is playing.
        /// </summary>
        public bool IsMusicPlaying()
        {
            // Reports whether an instance is held and does not check its playback state.
            if (_bgMusic != null)
                return true;
            else
                return false;
        }
        #endregion

        #region Sounds

        /// <summary>
        /// Plays a sound based on name and configuraiton settings.
        /// </summary>
        /// <param name="name">Name of the sound</param>
        /// <param name="volume">Not Uses unless specified, 1=100% 0=0%</param>
        /// <param name="pitch">Between -1 to 1, -1 being raised an octave, 1 being lowered an octave. Defaults to 0.</param>
        /// <param name="pan">Between -1 to 1, -1 is left speaker, 1 is right speaker. Defaults to 0. </param>
        public void PlaySound(string name, float volume = 1f, float pitch = 0f, float pan = 0f)
        {
            var sound = _soundEffects.Where(x => x.Name == name).FirstOrDefault();
            if (sound != null)
                sound.Play(SfxVolume * volume, pitch, pan);
        }

        /// <summary>
        /// Returns null for an unknown name. The instance is not started; its volume starts at
        /// SfxVolume.
        /// </summary>
        public LastingSound CreateLastingSound(string name, bool loop = true)
        {
            var sound = _soundEffects.FirstOrDefault(x => x.Name == name);
            if (sound != null)
            {
                var instance = sound.CreateInstance();
                instance.IsLooped = loop;
                return new LastingSound(instance, this);
            }
            return null;          
        }
        #endregion

   
    }
}
