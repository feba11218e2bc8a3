namespace Evlalin.Main.RenderComponents
{
    /// <summary>
    /// Loop is nullable here, unlike ISprite; null leaves the looping choice to the implementation.
    /// </summary>
    public interface IAnimatedSprite
    {
        /// <summary>
        /// Play the specified animation
        /// </summary>
        /// <param name="animation"></param>
        /// <param name="loop"></param>
        void Play(string animation, bool? loop = null);

        /// <summary>
        /// Play the list of animations in order
        /// </summary>
        /// <param name="animationList"></param>
        /// <param name="loop"></param>
        void Play(string[] animationList, bool? loop = null);

    }
}
