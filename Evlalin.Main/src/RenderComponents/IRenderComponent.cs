/*
 * Component that can draw itself when given draw arguments.
 */
namespace Evlalin.Main.RenderComponents
{
	public interface IRenderComponent : IComponent
	{
		void			Draw( DrawArgs drawArgs );
	}
}
