using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;



namespace Evlalin.Main.Camera
{
    /// <summary>
    /// A Game Object for passing into the Camera, to define movement against the Engine's camera object by relative
    /// measurement of an IGameObject type object.
    /// 
    /// Has the capacity to set boundaries using the float? (Nullable Float)
    /// </summary>
    public class CamCtrlFollowObject : GameObject
    {
        public const string ARG_FollowObj = "FollowObj";
        public const string ARG_BufferSize = "BufferSize";
        public const string ARG_MaxXScroll = "MaxXScroll";
        public const string ARG_MinXScroll = "MinXScroll";
        public const string ARG_MaxYScroll = "MaxYScroll";
        public const string ARG_MinYScroll = "MinYScroll";

        /// <summary>
        /// Set by name lookup during Initialize. The followed object must already be registered
        /// with the factory by then.
        /// </summary>
        IGameObject _followObj = null;
        /// <summary>
        /// Margin in native pixels between the followed object and the view edge before the camera
        /// moves.
        /// </summary>
        int _bufferSize = 10; // default
        float? _minXScroll = null;
        float? _maxXScroll = null;
        float? _minYScroll = null;
        float? _maxYScroll = null;

        public CamCtrlFollowObject(IEvlalinLayer layer) : base(layer)
        { }

        /// <summary>
        /// Parse the coming arguments to ensure that this object is configured properly. Everything but the FollowObj is optional.
        /// 
        /// If the min/max Scroll values are not given, then the camera will continue to scroll as long as the FollowObj continues in that
        /// direction.
        /// </summary>
        /// <param name="args"></param>
        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            
            // The follow object's name is required. The search runs before the other arguments are
            // read, but the null check comes only after them.
            string followObj = Configurable.InitString(ARG_FollowObj, args);
            _followObj = _engine.Factory.FindGameObjectByName(followObj);
            Configurable.InitInt(args, ARG_BufferSize, ref _bufferSize);
            _maxXScroll = Configurable.InitFloat(args, ARG_MaxXScroll);
            _minXScroll = Configurable.InitFloat(args, ARG_MinXScroll);
            _maxYScroll = Configurable.InitFloat(args, ARG_MaxYScroll);
            _minYScroll = Configurable.InitFloat(args, ARG_MinYScroll);

            if (_followObj == null)
                throw new Exception("Unable to find follow Object");
        }

        /// <summary>
        /// Check to see if the Follow object reaches a buffer distance, and move the camera that way if it does.
        /// We do not move the camera unless the FollowObj is needing to move the camera, and we check the max/min 
        /// values to ensure we are moving in a direction we are allowed to.
        /// </summary>
        /// <param name="updateArgs"></param>
        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            Vector2 moveDist = new Vector2();

            // Only one side per axis is handled in an update, with left and up checked first.
            if( _followObj.X < _engine.Camera.Position.X + _bufferSize)
            {
                // Move camera left
                moveDist.X = -(((_engine.Camera.Position.X + _bufferSize) - _followObj.X));
            }
            else if(_followObj.X + _followObj.Width  > (_engine.Camera.Position.X + _engine.NativeWidth - _bufferSize))
            {
                // Move camera right
                moveDist.X = -(((_engine.Camera.Position.X + _engine.NativeWidth - _bufferSize) - (_followObj.X + _followObj.Width)));
            }

            if(_followObj.Y < _engine.Camera.Position.Y + _bufferSize)
            {
                // Move camera up  
                moveDist.Y = -((_engine.Camera.Position.Y + _bufferSize) - _followObj.Y);
            }
            else if(_followObj.Y + _followObj.Height > _engine.Camera.Position.Y + _engine.NativeHeight - _bufferSize)
            {
                // Move camera down
                moveDist.Y = -((_engine.Camera.Position.Y + _engine.NativeHeight - _bufferSize) - (_followObj.Y + _followObj.Height));
            }

            // check checks for boundary (only if the value is not null
            float newYPos = _engine.Camera.Position.Y + moveDist.Y;
            float newXPos = _engine.Camera.Position.X + moveDist.X;
            // A move that would cross a limit is cancelled whole, not clamped, so the camera can
            // stop short of the boundary. && binds before ||, so each side is checked on its own.
            if (_minYScroll != null && newYPos < _minYScroll || _maxYScroll != null && newYPos > _maxYScroll)
                moveDist.Y = 0;
            if (_minXScroll != null && newXPos < _minXScroll || _maxXScroll != null && newXPos > _maxXScroll)
                moveDist.X = 0;

            // move camera
            _engine.Camera.Move(moveDist);
        }
    }
}
