/*
 * Drives a character's sprite animations from the velocity of its physics body, as a five-state
 * machine. Initialize gathers every animated sprite and the first physics body on the same game
 * object. Each Update runs the handler for the current state, which plays that state's animation
 * once on entry and then reads the velocity to pick a next state. Horizontal velocity takes
 * priority, and Y only decides the state when X is exactly zero.
 */
using Evlalin.Main;
using Evlalin.Main.RenderComponents;
using Evlalin.Physics.Components;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Isometric.Components
{
    public class CharacterAniCtrlComponent : Component
    {
        public enum CharState {
            WalkUp,
            WalkDown,
            WalkRight,
            WalkLeft,
            Idle
        }

        /// <summary>
        /// Starting as Idle with _justChangedState already true makes the first Update play the
        /// idle animation.
        /// </summary>
        private CharState _charState = CharState.Idle;
    
        
        
        private IAnimatedSprite[] _sprites = null;
        private IPhysicsBodyComponent _body = null;
        

        private bool _upDown = false;
        private bool _rightDown = false;
        private bool _downDown = false;
        private bool _leftDown = false;

        /// <summary>
        /// Each handler plays its animation only while this is true and then clears it, so Play
        /// runs once per state entry rather than every frame.
        /// </summary>
        private bool _justChangedState = true;

        public CharacterAniCtrlComponent(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            // Every animated sprite on the object receives the same animation name, so layered
            // sprites stay in step; an empty array makes Play do nothing.
            _sprites = GameObject.FindComponentByType<IAnimatedSprite>().Select(x => x as IAnimatedSprite).ToArray();
            // Only the first physics body is used; every handler reads its velocity on each
            // Update.
            _body = GameObject.FindComponentByType<IPhysicsBodyComponent>().FirstOrDefault() as IPhysicsBodyComponent;
        }

        /// <summary>
        /// Skipped when Initialize has not yet filled the array.
        /// </summary>
        private void Play(string animation)
        {
            if(_sprites != null)
            {
                foreach (IAnimatedSprite sprite in _sprites)
                {
                    sprite.Play(animation);
                }
            }
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            // Null means stay in the current state; a value means switch to it.
            CharState? charResult = null;
            switch (_charState)
            {
                case CharState.Idle:
                    charResult = Idle();
                    break;
                case CharState.WalkDown:
                    charResult = WalkDown();
                    break;
                case CharState.WalkLeft:
                    charResult = WalkLeft();
                    break;
                case CharState.WalkRight:
                    charResult = WalkRight();
                    break;
                case CharState.WalkUp:
                    charResult = WalkUp();
                    break;
            }

            // A switch only records the new state and rearms the entry flag; the new handler plays
            // its animation on the next Update, so the animation follows a velocity change one
            // frame later.
            if(charResult != null)
            {
                _charState = (CharState)charResult;
                _justChangedState = true;
                _upDown = false;
                _rightDown = false;
                _downDown = false;
                _leftDown = false;
            }

        }

        /// <summary>
        /// For example, velocity (0, 2) gives WalkUp, and (-3, 5) gives WalkLeft because X is
        /// checked first. Zero velocity keeps Idle.
        /// </summary>
        private CharState? Idle()
        {
            if (_justChangedState)
            {
                _justChangedState = false;
                Play("idle");
            }

            Vector2 vel = _body.GetVelocity();
            if (vel.X == 0)
            {
                if (vel.Y > 0)
                {
                    return CharState.WalkUp;
                }
                else if (vel.Y < 0)
                {
                    return CharState.WalkDown;
                }
            }
            else
            {
                if (vel.X > 0)
                {
                    return CharState.WalkRight;
                }
                else if (vel.X < 0)
                {
                    return CharState.WalkLeft;
                }
            }

            return null;
        }

        /// <summary>
        /// Stays while X is zero and Y is negative. A positive Y switches to WalkUp, a full stop
        /// switches to Idle, and any nonzero X switches to the matching horizontal state.
        /// </summary>
        private CharState? WalkDown()
        {
            if (_justChangedState)
            {
                _justChangedState = false;
                Play("back");
            }


            Vector2 vel = _body.GetVelocity();
            if (vel.X == 0)
            {
                if (vel.Y > 0)
                {
                    return CharState.WalkUp;
                }
                else if (vel.Y < 0)
                {
                }
                else
                    return CharState.Idle;
            }
            else
            {
                if (vel.X > 0)
                {
                    return CharState.WalkRight;
                }
                else if (vel.X < 0)
                {
                    return CharState.WalkLeft;
                }
            }

            return null;
        }

        /// <summary>
        /// Stays while X is negative, whatever Y is. When X is zero, Y picks WalkUp, WalkDown or
        /// Idle.
        /// </summary>
        private CharState? WalkLeft()
        {
            if (_justChangedState)
            {
                _justChangedState = false;
                Play("left");
            }

            Vector2 vel = _body.GetVelocity();
            if (vel.X == 0)
            {
                if (vel.Y > 0)
                    return CharState.WalkUp;
                else if (vel.Y < 0)
                    return CharState.WalkDown;
                else
                    return CharState.Idle;
            }
            else
            {
                if (vel.X > 0)
                {
                    return CharState.WalkRight;
                }
                else if (vel.X < 0)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Mirror of WalkLeft: stays while X is positive, and falls back to the Y-based choice when
        /// X is zero.
        /// </summary>
        private CharState? WalkRight()
        {
            if (_justChangedState)
            {
                _justChangedState = false;
                Play("right");
            }
            Vector2 vel = _body.GetVelocity();
            if (vel.X == 0)
            {
                if (vel.Y > 0)
                    return CharState.WalkUp;
                else if (vel.Y < 0)
                    return CharState.WalkDown;
                else
                    return CharState.Idle;
            }
            else
            {
                if (vel.X > 0)
                {
                }
                else if (vel.X < 0)
                {
                    return CharState.WalkLeft;
                }
            }

            return null;
        }

        /// <summary>
        /// Stays while X is zero and Y is positive, so "forward" keeps playing only for positive Y.
        /// </summary>
        private CharState? WalkUp()
        {
            if (_justChangedState)
            {
                _justChangedState = false;
                Play("forward");
            }
            Vector2 vel = _body.GetVelocity();
            if (vel.X == 0)
            {
                if (vel.Y > 0)
                {

                }
                else if (vel.Y < 0)
                {
                    return CharState.WalkDown;
                }
                else
                    return CharState.Idle;
            }
            else
            {
                if (vel.X > 0)
                {
                    return CharState.WalkRight;
                }
                else if (vel.X < 0)
                {
                    return CharState.WalkLeft;
                }
            }

            return null;
        }
    }
}
