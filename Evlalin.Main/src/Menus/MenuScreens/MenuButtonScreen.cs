/*
 * Provides an empty menu-screen object that passes updates and messages straight to the GameObject
 * base and adds no behavior of its own.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Evlalin.Main.Menus.MenuScreens
{
    public class MenuButtonScreen : GameObject, IMenuScreen
    {
        public MenuButtonScreen(IEvlalinLayer layer)
            : base(layer)
        {
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);
        }
    }
}
