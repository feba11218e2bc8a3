/*
 * A component owned by one game object, initialized from args and updated each frame.
 */
using System.Collections.Generic;

namespace Evlalin.Main
{
    public interface IComponent
    {
        IGameObject GameObject { get; }
        void Initialize(Dictionary<string, object> args);
        void Update(UpdateArgs updateArgs);
    }
}
