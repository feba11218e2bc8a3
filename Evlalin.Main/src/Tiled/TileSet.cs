/*
 * Reads a Tiled tileset from XML, taking the name, tile size and column count from the root
 * element's attributes and one Tile from each tile child. Missing numeric attributes become 0.
 * FirstGid is given by the caller and is the map's offset for the set's local tile IDs.
 */
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Evlalin.Main.Tiled
{
	public class TileSet
	{
		public TileSet(Stream xmlStream, int firstGid = 0)
		{
			var xml = XElement.Load(xmlStream);
			var element = xml;
			Name = element.Attribute("name")?.Value;
			FirstGid = firstGid;
			TileWidth = int.Parse(element.Attribute("tilewidth")?.Value ?? "0");
			TileHeight = int.Parse(element.Attribute("tileheight")?.Value ?? "0");
			Columns = int.Parse(element.Attribute("columns")?.Value ?? "0");

			Tiles = new List<Tile>();

			var tileElements = xml.Elements("tile");
			foreach(var tileElement in tileElements)
			{
				Tiles.Add(new Tile(tileElement));
			}
		}

		public string Name { get; set; }
		public int FirstGid { get; protected set; }
		public int TileWidth { get; set; }
		public int TileHeight { get; set; }
		public int TileCount { get; set; }
		public int Columns { get; set; }
		public List<Tile> Tiles { get; set; }
	}
}
