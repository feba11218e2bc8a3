using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Evlalin.Main.Camera
{
    //Does not continue moving the camera if there is no input, must be smooth as well for it to not feel like the world is stuttering.
    //Config, updatePriority higher, Args, FollowObj{} 
    //required - FollowObj
    //optional - BufferSize -- In pixels unscaled, how much distance from the edge we want to the followed object to be. Int, If not supplied buffer will be 10.
    //optional - MaxYScroll/MinYScroll/MaxXScroll/MinXScroll -- In pixels unscaled, at what position we stop scrolling if we hit the end of the level. Float
    public class CamCtrlFollowObject : GameObject
    {
        /// <summary>
        /// Names the object to follow. That object must already be findable through the factory
        /// when this Initialize runs, or Initialize throws.
        /// </summary>
        public const string ARG_FollowObj = "FollowObj";
        public const string ARG_BufferSize = "BufferSize";
        public const string ARG_MaxXScroll = "MaxXScroll";
        public const string ARG_MinXScroll = "MinXScroll";
        public const string ARG_MaxYScroll = "MaxYScroll";
        public const string ARG_MinYScroll = "MinYScroll";

        private IGameObject _followObj = null;
        /// <summary>
        /// Buffer and scroll bounds are in unscaled native pixels.
        /// </summary>
        private int _bufferSize = 10;
        private float? _minXScroll = null;
        private float? _maxXScroll = null;
        private float? _minYScroll = null;
        private float? _maxYScroll = null;

        public CamCtrlFollowObject(IEvlalinLayer layer) : base(layer)
        {

        }

        #region GameObject Overrides

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            string followObjName = Configurable.InitString(ARG_FollowObj, args);
            _followObj = _engine.Factory.FindGameObjectByName(followObjName);
            Configurable.InitInt(args, ARG_BufferSize, ref _bufferSize);
            _maxXScroll = Configurable.InitFloat(args, ARG_MaxXScroll);
            _minXScroll = Configurable.InitFloat(args, ARG_MinXScroll);
            _maxYScroll = Configurable.InitFloat(args, ARG_MaxYScroll);
            _minYScroll = Configurable.InitFloat(args, ARG_MinYScroll);
            if (_followObj == null)
                throw new Exception("Unable to find follow Object");
            
            
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);
            Vector2 newCamMove;
            newCamMove = new Vector2();
            // Each axis moves by exactly the distance the object has crossed the buffer. Example:
            // with camera X at 100, buffer 10 and object X at 105, the move is -5. With camera 0,
            // NativeWidth 320 and an object from 300 to 320, the move is +10.
            if (_followObj.X < _engine.Camera.Position.X + _bufferSize)
            {
                newCamMove.X = -((_engine.Camera.Position.X + _bufferSize) - _followObj.X);
            }
            else if (_followObj.X + _followObj.Width > _engine.Camera.Position.X + _engine.NativeWidth - _bufferSize)
            {
                newCamMove.X = -((_engine.Camera.Position.X + _engine.NativeWidth - _bufferSize) - (_followObj.X + _followObj.Width));
            }
            if (_followObj.Y < _engine.Camera.Position.Y + _bufferSize)
            {
                newCamMove.Y = -((_engine.Camera.Position.Y + _bufferSize) - _followObj.Y);
            }
            else if (_followObj.Y + _followObj.Height > _engine.Camera.Position.Y + _engine.NativeHeight - _bufferSize)
            {
                newCamMove.Y = -((_engine.Camera.Position.Y + _engine.NativeHeight - _bufferSize) - (_followObj.Y + _followObj.Height));
            }
            var camYAfterMove = _engine.Camera.Position.Y + newCamMove.Y;

            var camXAfterMove = _engine.Camera.Position.X + newCamMove.X;
            // && binds tighter than ||. A move that would pass a bound is cancelled for that axis
            // rather than shortened. With MinXScroll 0, camera 3 and a move of -5, the camera
            // stays at 3.
            if (_minYScroll.HasValue && camYAfterMove < _minYScroll || _maxYScroll.HasValue && camYAfterMove > _maxYScroll)
                newCamMove.Y = 0;
            if (_minXScroll.HasValue && camXAfterMove < _minXScroll || _maxXScroll.HasValue && camXAfterMove > _maxXScroll)
                newCamMove.X = 0;
            // Move is called only when at least one axis shifts.
            if (newCamMove.X != 0 || newCamMove.Y != 0)
                _engine.Camera.Move(newCamMove);
        }
        #endregion


    }
}
