using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace Evlalin.Main.Tiled
{
    /// <summary>
    /// One tile set document, read from its own stream. Tiles are kept in document order.
    /// </summary>
    public class TileSet
    {
        /// <summary>
        /// firstGid comes from the referencing map, not from the tile set file itself.
        /// </summary>
        public TileSet(Stream xmlStream, int firstGid = 0)
        {
            XElement element = XElement.Load(xmlStream);

            XElement xmlElement = element;
            Name = xmlElement.Attribute("name")?.Value;
            FirstGid = firstGid;
            TileWidth = Int32.Parse(xmlElement.Attribute("tilewidth")?.Value ?? "0");
            TileHeight = Int32.Parse(xmlElement.Attribute("tileheight")?.Value ?? "0");
            Columns = Int32.Parse(xmlElement.Attribute("columns")?.Value ?? "0");

            Tiles = new List<Tile>();

            IEnumerable<XElement> xmlTiles = element.Elements("tile");
            foreach (XElement tileElement in xmlTiles)
            {
                Tiles.Add(new Tile(tileElement));
            }
        }

        public string Name { get; set; }
        public int FirstGid { get; protected set; }
        public int TileWidth { get; set; }
        public int TileHeight { get; set; }
        /// <summary>
        /// TileCount is not read from the XML in this constructor.
        /// </summary>
        public int TileCount { get; set; }
        public int Columns { get; set; }
        public List<Tile> Tiles { get; set; }
    }
}
