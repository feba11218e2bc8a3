/*
 * Ties a game object to a rectangular Farseer body. Initialize finds the physics world object by
 * name and builds the body and fixture from the object's size, position, offset and rotation.
 * Update then copies the simulated position and rotation back onto the object each frame,
 * converting between display and simulation units with ConvertUnits. A collision handler marks the
 * collider grounded on its first platform contact, and the IPhysicsBodyComponent methods act
 * directly on the body, so they need Initialize to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;

using Evlalin.Main;

namespace Evlalin.Physics.Components
{
	public class ColliderComponent : Component, IPhysicsBodyComponent
	{
		public const string ARG_WorldName = "WorldName";
		public const string ARG_Density = "Density";
		public const string ARG_IgnoreGravity = "IgnoreGravity";
		public const string ARG_IsStatic = "IsStatic";
		public const string ARG_Grounded = "Grounded";
		public const string ARG_Width = "Width";
		public const string ARG_Height = "Height";
		public const string ARG_OffsetX = "OffsetX";
		public const string ARG_OffsetY = "OffsetY";
		public const string ARG_Default_WorldName = "PhysicsWorld";

		/// <summary>
		/// This default matches the name FarseerWorld gives itself when none is configured, so an
		/// unconfigured collider finds an unconfigured world.
		/// </summary>
		private string _worldName = ARG_Default_WorldName;
		private int? _width = null;
		private int? _height = null;
		private int _offsetX = 0;
		private int _offsetY = 0;

		private float _density = 1.0f;
		private bool _ignoreGravity = false;
		private bool _isStatic = false;
		private bool _grounded = false;

		/// <summary>
		/// After Initialize a change is passed on to the live body; before it, only the field is
		/// set, and Initialize applies it.
		/// </summary>
		public bool IgnoreGravity { get { return _ignoreGravity; }
			set { _ignoreGravity = value; if (_body != null) _body.IgnoreGravity = value;}
		}

		/// <summary>
		/// Density is only read when Initialize builds the shape; a later change leaves the
		/// existing shape as it was.
		/// </summary>
		public float Density { get { return _density; } set { _density = value; } } 
        
		private Body _body = null;
		private PolygonShape _shape = null;
		private Fixture _fixture = null;

		public bool Grounded { get { return _grounded; } protected set { _grounded = value; } }
		public ColliderComponent(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject) { }
		
		public override void Initialize(Dictionary<string, object> args)
		{
			base.Initialize(args);
			_worldName = Configurable.InitString(ARG_WorldName, args) ?? ARG_Default_WorldName;
			Configurable.InitFloat(args, ARG_Density, ref _density);
			Configurable.InitBool(args, ARG_IgnoreGravity, ref _ignoreGravity);
			Configurable.InitBool(args, ARG_IsStatic, ref _isStatic);
			Configurable.InitBool(args, ARG_Grounded, ref _grounded);
			Configurable.InitInt(args, ARG_OffsetX, ref _offsetX);
			Configurable.InitInt(args, ARG_OffsetY, ref _offsetY);
			_width = Configurable.InitInt(args, ARG_Width);
			_height = Configurable.InitInt(args, ARG_Height);
			// The world object must already be initialized, because its PhysicsWorld is created in
			// its own Initialize and is used on the next line.
			var world = (IPhysicsWorld)_layer.Factory.FindGameObjectByName(_worldName);
			_body = BodyFactory.CreateBody(world.PhysicsWorld, null);
			_body.BodyType = BodyType.Dynamic;

			var width = _width ?? GameObject.Width;
			var height = _height ?? GameObject.Height;
			
			var simWidth = ConvertUnits.ToSimUnits(width/2);
			var simHeight =ConvertUnits.ToSimUnits(height/2);

			// The centre offset by the half-extents puts the rectangle's corner at the body
			// origin, so the body position maps to the object's top-left point.
			// The shape stays unturned in body space; the body's transform below carries the
			// rotation.
			Vertices verts = PolygonTools.CreateRectangle(simWidth, simHeight, new Vector2(simWidth, simHeight), 0);
			
			_shape = new PolygonShape(verts, _density);
			_body.SetTransform(ConvertUnits.ToSimUnits(GameObject.X + _offsetX, GameObject.Y + _offsetY), GameObject.Rotation);
			_body.Friction = 0;

			_fixture = _body.CreateFixture(_shape);
			_fixture.UserData = GameObject;
			_body.IgnoreGravity = _ignoreGravity;
			_body.IsStatic = _isStatic;

			_fixture.OnCollision += Collision;
			_body.LinearVelocity = Vector2.Zero;

			// A gravity-free collider starts grounded, which makes Collision skip its platform
			// check.
			if (_ignoreGravity) {
				_grounded = true;
			}


		}
		public override void Update(UpdateArgs updateArgs)
		{
			base.Update(updateArgs);
			// The offset added when the body was placed is subtracted here, and the cast to int
			// truncates, so the object sits on whole pixels.
			GameObject.X = (int)ConvertUnits.ToDisplayUnits(_body.Position.X) - _offsetX;
			GameObject.Y = (int)ConvertUnits.ToDisplayUnits(_body.Position.Y) - _offsetY;
			GameObject.Rotation = _body.Rotation;
		}
		protected bool Collision(Fixture fixture1, Fixture fixture2, Contact contact) 
		{
			// Only the first platform contact counts; after it the body stays up with gravity off.
			// The name test is a case-sensitive substring match. Returning true leaves the contact
			// enabled.
			if (!Grounded) {

				var gameObj = ((IGameObject)fixture2.UserData);
				
				if (gameObj.Name.Contains("platform")) {
					Grounded = true;
					_body.IgnoreGravity = true;
				}
			}

			return true;
		}

		/// <summary>
		/// This overload takes display units and converts them, while AddForce, AddImpulse and
		/// SetVelocity hand their vectors to the body unconverted.
		/// </summary>
		public void SetPosition(Vector2 newPos)
		{
			_body.Position = ConvertUnits.ToSimUnits(newPos);
		}

		public void SetPosition(float x, float y) 
		{
			_body.Position = new Vector2(ConvertUnits.ToSimUnits(x), ConvertUnits.ToSimUnits(y));
		}

		public void AddForce(Vector2 force)
		{
			_body.ApplyForce(force);
		}

		public void AddImpulse(Vector2 impulse)
		{
			_body.ApplyLinearImpulse(impulse);
		}

		public void SetVelocity(Vector2 velc)
		{
			_body.LinearVelocity = velc;
		}

		public Vector2 GetVelocity()
		{
			return _body.LinearVelocity;
		}

		/// <summary>
		/// Only linear velocity is cleared; angular velocity is left as it is.
		/// </summary>
		public void Stop()
		{
			_body.LinearVelocity = Vector2.Zero;
		}

	}
}
