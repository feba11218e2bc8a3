using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Evlalin.Main.Audio;
using Evlalin.Main;

/*
 * purpose: manages the sound bank of the game.
 * Every sound and music that the audio engine
 * should create should be added here.
 */
namespace Evlalin.Main.Audio
{
    /// <summary>
    /// implements the ISoundBank interface.
    /// </summary>
    public class SoundBank : ISoundBank
    {
        /// <summary>
        /// the list of SoundEffects that the sound bank plays.
        /// </summary>
        private List<SoundEffect> _soundEffects;

        /// <summary>
        /// used to store our single instance of SoundEffectInstance
        /// that we use for our music. 
        /// </summary>
        private SoundEffectInstance _bgMusic = null;

        /// <summary>
        /// Constructor takes a List of SounEffect that it uses to play
        /// the sounds of our game.
        /// </summary>
        /// <param name="sounds"></param>
        public SoundBank(List<SoundEffect> sounds)
        {
            // The list is held by reference, not copied, so later changes by the caller show up in
            // lookups. Names are matched exactly; with duplicates the first match wins.
            _soundEffects = sounds;
        }

        /// <summary>
        /// implements PlayMusic. Meant to be the main music of a scene.
        /// Musics should be looped. Only one music is played
        /// at a time.
        /// </summary>
        /// <param name="name"></param>
        void ISoundBank.PlayMusic(string name)
        {
            //if a song is playing, stop it so that the new song will play
            if (_bgMusic != null)
            {
                // Stopping before replacing keeps only one music instance audible; dropping the
                // reference without Stop would leave the old track looping.
                _bgMusic.Stop();
                // Cleared first so an unknown name leaves no music playing rather than the
                // previous track.
                _bgMusic = null;
            }
            //find where in our list that the name of the music is at
            SoundEffect sound = _soundEffects.FirstOrDefault(x => x.Name == name);

            //if we find anything, we set the instance of our
            //music we use to this effect. 
            if(sound != null)
            {
                // A separate instance is needed because looping and stopping are set per instance,
                // not on the shared SoundEffect.
                _bgMusic = sound.CreateInstance();

                // IsLooped must be set before Play; it cannot be changed once the instance has
                // started.
                _bgMusic.IsLooped = true;
                _bgMusic.Play();
            }
        }

        /// <summary>
        /// implements the PlaySound functionality of the object.
        /// Basically plays a sound effect. These are sounds like the barrel
        /// exploding, baddie getting hit, score noise is made, etc. However
        /// these sounds shouldn't be looped.
        /// </summary>
        /// <param name="name"></param>
        void ISoundBank.PlaySound(string name)
        {
            //here it is, finding the SoundEffect that is in our list
            SoundEffect sound = _soundEffects.Where(x => x.Name == name).FirstOrDefault();
            
            //play the sound 
            if (sound != null)
            {
                // Fire-and-forget play with no instance kept, so these sounds cannot be stopped or
                // looped; an unknown name is ignored silently.
                sound.Play();
            }
        }
    }
}
