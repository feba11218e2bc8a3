using System.Collections.Generic;

namespace Evlalin.Main
{
    /// <summary>
    /// All components must implement this interface.
    /// </summary>
    public interface IComponent
    {
        /// <summary>
        /// The parent of this component.
        /// </summary>
        IGameObject GameObject { get; }

        /// <summary>
        /// Called to assign values that were stored in the component config. This method is responsible for creating the dependency list and validating that
        /// all dependency has been met.
        /// </summary>
        /// <param name="args"></param>
        void Initialize(Dictionary<string, object> args);

        /// <summary>
        /// Called by GameObject when it is update. Test for is button has been pressed or the user triggers some action based upon keyboard,mouse or gamepad.
        /// </summary>
        /// <param name="updateArgs"></param>
        void Update(UpdateArgs updateArgs);
    }
}
