/*
 * Places a fixed sensor rectangle in the physics world and watches for one named game object to
 * enter or leave it. Initialize reads the world, the tracked object's name and the area's size and
 * offset. It then builds the body the way ColliderComponent does, but static, gravity-free and
 * marked as a sensor. The begin and end contact handlers compare the other fixture's game object
 * with the tracked name, set Touching, and send "Entered Trigger Area" or "Exit Trigger Area"
 * through the layer to "All", carrying the tracked object's name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Evlalin.Main;

using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;



namespace Evlalin.Physics.Components
{
	public class TriggerAreaComponent : Component
	{
		public const string ARG_Name = "Name";
		public const string ARG_TrackingObjName = "TrackingObjName";
		public const string ARG_WorldName = "WorldName";
		public const string ARG_Width = "Width";
        public const string ARG_Height = "Height";
        public const string ARG_OffsetX = "OffsetX";
        public const string ARG_OffsetY = "OffsetY";

		/// <summary>
		/// This is the sender name for dispatched events; when it is null, the game object's name
		/// is used.
		/// </summary>
		public string Name { get { return _Name; } set { _Name = value; } }

		public const string ARG_Default_WorldName = "PhysicsWorld";

		private int? _width = null;
		private int? _height = null;
		private int _offsetX = 0;
		private int _offsetY = 0;

		
		private float _density = 1.0f;
        
		private Body _body = null;
		private PolygonShape _shape = null;
		private Fixture _fixture = null;
		private string _worldName = ARG_Default_WorldName;
		private string _trackingObjName = null;
		private IGameObject _trackingObj = null;
		protected string _Name = null;
		/// <summary>
		/// True between an enter and an exit of the tracked object.
		/// </summary>
		public bool Touching { get; set; }
		public TriggerAreaComponent(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject) { }
		
		public override void Initialize(Dictionary<string, object> args)
		{
			base.Initialize(args);
			_worldName = Configurable.InitString(ARG_WorldName, args) ?? ARG_Default_WorldName;
			_trackingObjName =Configurable.InitString(ARG_TrackingObjName, args);
			_Name = Configurable.InitString(ARG_Name, args);
			Configurable.InitInt(args, ARG_OffsetX, ref _offsetX);
			Configurable.InitInt(args, ARG_OffsetY, ref _offsetY);
			_width = Configurable.InitInt(args, ARG_Width);
			_height = Configurable.InitInt(args, ARG_Height);
			Touching = false;
			var world = (IPhysicsWorld)_layer.Factory.FindGameObjectByName(_worldName);
			_trackingObj = _layer.Factory.FindGameObjectByName(_trackingObjName);
            // If the tracking name is missing or no object has that name, initialization stops
            // with an exception before any body is made.
            if (_trackingObjName == null) throw new Exception(String.Format("No Tracking Obj Name '{0}' was supplied to TriggerAreaComponent", ARG_TrackingObjName));
            if (_trackingObj == null) throw new Exception(String.Format("Unable to Find tracking object with name '{0}'", _trackingObjName));


			_body = BodyFactory.CreateBody(world.PhysicsWorld, null);
			_body.BodyType = BodyType.Dynamic;

			var width = _width ?? GameObject.Width;
			var height = _height ?? GameObject.Height;
			
			var simWidth = ConvertUnits.ToSimUnits(width/2);
			var simHeight =ConvertUnits.ToSimUnits(height/2);

			Vertices verts = PolygonTools.CreateRectangle(simWidth, simHeight, new Vector2(simWidth, simHeight), GameObject.Rotation);
			
			_shape = new PolygonShape(verts, _density);
			_body.SetTransform(ConvertUnits.ToSimUnits(GameObject.X + _offsetX, GameObject.Y + _offsetY), GameObject.Rotation);
			_body.Friction = 0;

			_fixture = _body.CreateFixture(_shape);
			_fixture.UserData = GameObject;
			_body.IgnoreGravity = true;
			_body.IsStatic = true;
			_body.IsSensor = true;

			_fixture.OnCollision += CollisionStart;
			_fixture.OnSeparation += CollisionEnd;
			_body.LinearVelocity = Vector2.Zero;


		}
		protected void CollisionEnd(Fixture fixture1, Fixture fixture2) 
		{
			var gameObj = ((IGameObject)fixture2.UserData);
			// Contacts with anything other than the tracked object are ignored. The match is by
			// name, so any object with the same name also counts.
			if (gameObj.Name == _trackingObjName) {
				Touching = false;
				// The payload key reuses ARG_Name to carry the tracked object's name.
				_layer.Disbatch(Name ?? GameObject.Name, "All", "Exit Trigger Area", new Dictionary<string, object>() {{ARG_Name, gameObj.Name}});
			}
		}


		protected bool CollisionStart(Fixture fixture1, Fixture fixture2, Contact contact) 
		{
			var gameObj = ((IGameObject)fixture2.UserData);
			if (gameObj.Name == _trackingObjName) {
				Touching = true;
				_layer.Disbatch(Name ?? GameObject.Name, "All", "Entered Trigger Area", new Dictionary<string, object>() {{ARG_Name, gameObj.Name}});
			}
			

			// Returning true leaves the contact enabled.
			return true;
		}
	}
}
