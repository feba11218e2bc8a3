/*
 * Lets any JSON-serializable value take part in saving as a game object: Save writes Value as JSON
 * and Load replaces it with the deserialized copy.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evlalin.Main.SaveGame
{
	public class WrappedSave<T>: GameObject, ISaveable
	{
		public T Value { get; set; }

		public WrappedSave(IEvlalinLayer layer): base(layer)
		{ }

		public override void Initialize(Dictionary<string, object> args)
		{
			base.Initialize(args);
		}

		public string Save()
		{
			return JsonConvert.SerializeObject(Value);
		}

		public void Load(string saveData)
		{
			Value = JsonConvert.DeserializeObject<T>(saveData);
		}
	}
}
