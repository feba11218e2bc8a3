using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main;

namespace Evlalin.Menus.MenuScreens
{
    /// <summary>
    /// A menu screen that holds selectable menu items.
    /// </summary>
    public class MenuButtonScreen : GameObject, IMenuScreen
    {
        public MenuButtonScreen(IEvlalinLayer layer)
            : base(layer)
        {

        }

        /// <summary>
        /// Only calls the base update.
        /// </summary>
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
