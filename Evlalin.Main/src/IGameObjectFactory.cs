/*
 * Contract for the object factory: types registered through RegisterTypes can then be checked and
 * resolved by name. Game objects, data objects and components are built from a name-to-object
 * argument dictionary, and components also take a game object argument. The factory also finds
 * objects by name or type, reports pool sizes and receives updates.
 */
using System;
using System.Collections.Generic;

namespace Evlalin.Main
{
	public interface IGameObjectFactory
	{
		void RegisterTypes<T>();
		Type GetRegisteredType(String typeName);
		bool IsRegisteredType(String typeName);

		IGameObject CreateObject<T>(Dictionary<string, Object> args);
		IGameObject CreateObject(string type, Dictionary<string, Object> args);
		IGameObject CreateObject(Type type, Dictionary<string, Object> args);

		IDataObject CreateDataObject(string type, Dictionary<string, Object> args);
		IDataObject CreateDataObject<T>(Dictionary<string, Object> args);
		IDataObject CreateDataObject(Type type, Dictionary<string, Object> args);

		IComponent CreateComponent(Type type, Dictionary<string, Object> args, IGameObject gameObject);
		IComponent CreateComponent<T>(Dictionary<string, Object> args, IGameObject gameObject);

		IGameObject		FindGameObjectByName(string name);
		IGameObject[]	FindGameObjectsByType<T>();

		IComponent[]	FindComponentsOfType<T>();


		void ResizeGameObjects();

		int				GetPoolSize<T>();

		void Update(UpdateArgs updateArgs);
	}
}
