/*
 * Base for behaviour attached to a game object: it keeps the owning layer and object, and its
 * empty virtual Initialize and Update are for subclasses to override.
 */
using System.Collections.Generic;

namespace Evlalin.Main
{
    public class Component : IComponent
    {
        protected IEvlalinLayer _layer;
        public IGameObject GameObject {  get;  protected set; }
        public Component(IEvlalinLayer layer, IGameObject gameObject)
        {
            _layer = layer;
            GameObject = gameObject;
        }

        public virtual void Initialize(Dictionary<string, object> args)
        {
            
        }

        public virtual void Update(UpdateArgs updateArgs)
        {
            
        }
    }
}
