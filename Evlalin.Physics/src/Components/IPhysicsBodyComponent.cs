/*
 * Lets other code push, place and read a physics body without using Farseer types;
 * ColliderComponent implements it.
 */
using Microsoft.Xna.Framework;

using Evlalin.Main;

namespace Evlalin.Physics.Components
{
	public interface IPhysicsBodyComponent 
	{
		void AddForce(Vector2 force);
		void AddImpulse(Vector2 impulse);

		void SetVelocity(Vector2 velc);
		void SetPosition(Vector2 newPos);
		void SetPosition(float x, float y);
		
		Vector2 GetVelocity();

		void Stop();
	}
}
