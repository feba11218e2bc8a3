using System.Collections.Generic;

namespace Evlalin.Main
{
    /// <summary>
    /// DataObjects a specilized objects that can contain other DataObjects.
    /// They can be added to IGameObjects and hold data that does not require updates or rendering, such as text.
    /// </summary>
    public interface IDataObject
    {
        /// <summary>
        /// The list is mutable, and config loading adds data-object children straight into it.
        /// </summary>
        List<IDataObject> Children { get;}
    }
}
