/*
 * Saves and restores its game object's X, Y and Z as JSON, under a save name built from the
 * object's name.
 */
using Newtonsoft.Json;
using System;

namespace Evlalin.Main.SaveGame.Components
{
    public class PositionSaverComponent : Component, ISaveable
    {
        public string Name
        {
            get
            {
                // The name keys the saved data, so an unnamed object cannot be saved. For an
                // object named Door the name is Door_PositionSaverComponent.
                if (this.GameObject.Name == null)
                {
                    throw new Exception("GameObject must have a name to be saved");
                }

                return string.Format("{0}_{1}", this.GameObject.Name, typeof(PositionSaverComponent).Name);
            }
        }

        public PositionSaverComponent(IEvlalinLayer layer, IGameObject gameObject) : base(layer, gameObject)
        {
        }

        public void Load(string saveData)
        {
            var model = JsonConvert.DeserializeObject<PositionSaverModel>(saveData);
            this.GameObject.X = model.X;
            this.GameObject.Y = model.Y;
            this.GameObject.Z = model.Z;
        }

        public string Save()
        {
            var model = new PositionSaverModel
            {
                X = this.GameObject.X,
                Y = this.GameObject.Y,
                Z = this.GameObject.Z
            };

            // Produces JSON such as {"X":10,"Y":20,"Z":0.5}, which Load reads back into the
            // object.
            return JsonConvert.SerializeObject(model);
        }

        public class PositionSaverModel
        {
            public int X { get; set; }
            public int Y { get; set; }
            public float Z { get; set; }
        }
    }
}
