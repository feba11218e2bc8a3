using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Evlalin.Main.Tiled;

namespace Evlalin.Isometric.TiledMaps
{
    /// <summary>
    /// Encapsulates code related to tilesets. Only supports tilesets that consist of 
    /// multiple images (which is always the case as of Tiled v0.8.2).
    /// Firstgid is omitted because it must be stored in the scope in which it's loaded
    /// (ie. the map).
    /// </summary>
    public class TileSet
    {
        public TileSet(Stream xmlStream)
        {
            var xml = XElement.Load(xmlStream);
            // Accepts either a document whose root is the tileset or one wrapping it in a child
            // tileset element; the root is used when no such child exists.
            var tileset = xml.Element("tileset") ?? xml;
            // Name stays null when the attribute is absent.
            Name = tileset.Attribute("name")?.Value;
            // A missing size attribute yields 0 rather than an exception, but a present
            // non-numeric value makes int.Parse throw.
            TileWidth = int.Parse(tileset.Attribute("tilewidth")?.Value ?? "0");
            TileHeight = int.Parse(tileset.Attribute("tileheight")?.Value ?? "0");
            Columns = int.Parse(tileset.Attribute("columns")?.Value ?? "0");
            Tiles = new List<Tile>();
            // Tiles are taken only from direct children of the tileset element, in document order.
            var tiles = tileset.Elements("tile");
            foreach (var tile in tiles)
            {
                Tiles.Add(new Tile(tile));
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// In pixels
        /// </summary>
        public int TileWidth { get; set; }

        /// <summary>
        /// In pixels
        /// </summary>
        public int TileHeight { get; set; }

        public int TileCount { get; set; }

        public int Columns { get; set; }

        /// <summary>
        /// The images that make up this tileset
        /// </summary>
        public List<Tile> Tiles { get; set; }
    }
}
