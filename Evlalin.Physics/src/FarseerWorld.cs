/*
 * Owns the Farseer World as a game object that components find by name, and advances it once per
 * update while PhysicsRunning is true.
 */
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

namespace Evlalin.Physics
{
	public interface IPhysicsWorld 
	{
		bool PhysicsRunning { get; set; }
		World PhysicsWorld { get; set; }
	}

	public class FarseerWorld : GameObject, IPhysicsWorld
	{
		public const string ARG_XGravity = "XGravity";
		public const string ARG_YGravity = "YGravity";
		public const string ARG_Default_WorldName = "PhysicsWorld";

		public World PhysicsWorld { get; set; }

		public bool PhysicsRunning { get; set; } = true;

		public float XGravity { get { return _xGravity; }
			set { _xGravity = value;  if (PhysicsWorld != null) PhysicsWorld.Gravity.X = _xGravity; }
		}

		public float YGravity { get { return _yGravity; }
			set { _yGravity = value; if (PhysicsWorld != null) PhysicsWorld.Gravity.Y = _yGravity; }
		}

		private float _xGravity = 0f;
		private float _yGravity = 0f;

		public FarseerWorld(IEvlalinLayer layer) : base (layer) { }

		public override void Initialize(Dictionary<string, object> args)
		{
			// Without a configured name, the world registers as "PhysicsWorld", the default name
			// that colliders and trigger areas look up.
			if (!args.ContainsKey(ARG_Name)) args.Add(ARG_Name, ARG_Default_WorldName);
			base.Initialize(args);
			Configurable.InitFloat(args, ARG_XGravity, ref _xGravity);
			Configurable.InitFloat(args, ARG_YGravity, ref _yGravity);
			// Gravity is read into the fields before the world exists, so the property setters'
			// world update does not apply here.
			PhysicsWorld = new World(new Vector2(XGravity, YGravity));		
		}

		public override void Update(UpdateArgs updateArgs)
		{
			base.Update(updateArgs);
			// Each update advances a fixed step of about one-thirtieth of a second, however much
			// time has actually passed.
			if (PhysicsRunning)
				PhysicsWorld.Step(0.03333333f);
		}

	}
}
