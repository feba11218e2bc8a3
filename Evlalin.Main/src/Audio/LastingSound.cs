/*
 * Wraps one SoundEffectInstance so callers can play, stop, pause and resume a lasting sound, such
 * as a loop, and adjust it while it plays. Pitch and Pan are clamped to -1..1 before they reach
 * the instance, and Volume is clamped to 0..1. The instance's real volume is this local Volume
 * scaled by the bank's SfxVolume.
 */
using Microsoft.Xna.Framework.Audio;

namespace Evlalin.Main.Audio
{
    public class LastingSound
    {
        private SoundEffectInstance _instance;
        private ISoundBank _soundBank;
        /// <summary>
        /// Local 0..1 volume before scaling; the instance's own volume holds the scaled product.
        /// </summary>
        protected float _Volume;
        public float Pitch { get { return _instance.Pitch; } 
                             set
                             {
                                 if(value > 1)
                                     value = 1;
                                 if(value < -1)
                                     value = -1;
                                 _instance.Pitch = value;
                             }
        }
        public float Pan { get { return _instance.Pan; } 
                           set
                           {
                               if(value > 1)
                                   value = 1;
                               if(value < -1)
                                   value = -1;
                               _instance.Pan = value;
                           }
        }

        
        public float Volume { get { return _Volume; }
                              set
                              {
                                  if(value > 1)
                                      value = 1;
                                  if(value < 0)
                                      value = 0;
                                  _Volume = value;
                                  // The instance volume is computed only when Volume is set, so a
                                  // later change to the bank's SfxVolume reaches this sound only
                                  // after Volume is assigned again. For example, SfxVolume 0.5
                                  // with Volume 1.4 clamps Volume to 1 and gives an instance
                                  // volume of 0.5.
                                  _instance.Volume = _soundBank.SfxVolume * _Volume; }
        }

        public bool IsLooped { get { return _instance.IsLooped; } }

        public bool IsPlaying { get { return _instance.State == SoundState.Playing; } }

        public bool IsStopped { get { return _instance.State == SoundState.Stopped; } }

        public bool IsPaused { get { return _instance.State == SoundState.Paused; } }


        public LastingSound(SoundEffectInstance instance, ISoundBank soundBank)
        {
            _instance = instance;
            _soundBank = soundBank;
            // Set through the property, so the instance starts at the bank's SfxVolume.
            Volume = 1;
        }

        public void Play() { _instance.Play(); }
        public void Stop() { _instance.Stop(); }
        public void Pause() { _instance.Pause(); }
        public void Resume() { _instance.Resume(); }

    }
}
