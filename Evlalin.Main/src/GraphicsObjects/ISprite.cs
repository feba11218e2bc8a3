/*
 * Sprite contract that plays one named animation or a list of them.
 */
namespace Evlalin.Main.GraphicsObjects
{
	public interface ISprite
	{
		string Animation { get; }
		bool IsAnimationFinished { get; }
		
		void Play(string[] animationList, bool loop = false);
		void Play(string animation, bool loop = false);
	}
}
