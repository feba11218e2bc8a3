namespace Evlalin.Main.GraphicsObjects
{
    /// <summary>
    /// Animations are named strings; Animation reports the one currently playing.
    /// </summary>
    public interface ISprite
    {
        string Animation { get; }
        bool IsAnimationFinished { get; }
        void Play(string[] animationList, bool loop = false);
        void Play(string animation, bool loop = false);
    }
}
