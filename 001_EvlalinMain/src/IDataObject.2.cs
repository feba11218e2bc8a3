using System.Collections.Generic;

namespace Evlalin.Main
{
    /// <summary>
    /// Data objects are objects that exist in the game hierarchey, however, they do not
    /// have any visual representation. They can be used to store data, configuration
    /// information, references.
    /// </summary>
    public interface IDataObject
    {
        /// <summary>
        /// Data objects nest, forming their own tree separate from game objects.
        /// </summary>
        List<IDataObject> Children { get; }
    }
}
