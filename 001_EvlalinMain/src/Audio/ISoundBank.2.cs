 
 
namespace Evlalin.Main.Audio
{
    /// <summary>
    /// Sounds and music are both looked up by name.
    /// </summary>
    public interface ISoundBank
    {
        /// <summary>
        /// plays the sound specified
        /// </summary>
        /// <param name="name"></param>
        void PlaySound(string name);


        /// <summary>
        /// plays the music specified
        /// </summary>
        /// <param name="name"></param>
        void PlayMusic(string name);
    }
}
