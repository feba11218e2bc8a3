/*
 * Turns arrow-key presses into a velocity on the object's first physics body on every Update. Keys
 * are checked in the order Up, Down, Right, Left, and only the first held key counts, so the body
 * moves along one axis at a time. With no arrow held, the body is stopped.
 */
using Evlalin.Main;
using Evlalin.Physics.Components;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;

namespace Evlalin.Isometric.Components
{
    public class PlayerInputComponent : Component
    {
        /// <summary>
        /// Config key read in Initialize into _speed, which starts at 1.
        /// </summary>
        public const string ARG_Speed = "Speed";

        private IPhysicsBodyComponent _physicsComponent = null;
        private float _speed = 1f;

        public PlayerInputComponent(IEvlalinLayer layer, IGameObject obj) : base(layer, obj)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _physicsComponent = GameObject.FindComponentByType<IPhysicsBodyComponent>().FirstOrDefault() as IPhysicsBodyComponent;
            Configurable.InitFloat(args, ARG_Speed, ref _speed);
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            // Holding Up and Right together moves only up, because the else-if chain stops at the
            // first held key.
            if (Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                _physicsComponent.SetVelocity(new Vector2(0, -_speed));
            }
            else if (Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                _physicsComponent.SetVelocity(new Vector2(0, _speed));
            }
            else if (Keyboard.GetState().IsKeyDown(Keys.Right))
            {
                _physicsComponent.SetVelocity(new Vector2(_speed, 0));
            }
            else if (Keyboard.GetState().IsKeyDown(Keys.Left))
            {
                _physicsComponent.SetVelocity(new Vector2(-_speed, 0));
            }
            else
            {
                // Stopping on every keyless frame means movement lasts only while a key is held.
                _physicsComponent.Stop();
            }

        }
    }
}
