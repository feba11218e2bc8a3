/*
 * Loads a Tiled map from XML and turns its tile layers into game objects. Parsing fills the map
 * attributes, one TileSet per tileset element and one MapLayer per layer element. CreateMapObjects
 * then walks every layer's grid and calls CreateTile for each non-empty cell. CreateTile makes a
 * positioned game object carrying a single-texture sprite component taken from the matching
 * tileset.
 */
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using System.Collections.Generic;
using System;
using Evlalin.Main.RenderComponents;
using System.Linq;

namespace Evlalin.Main.Tiled
{
	public class TiledMap
	{
		public string Version { get; set; }
		public string TiledVersion { get; set; }
		public string Orientation { get; set; }
		public string RenderOrder { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int TileWidth { get; set; }
		public int TileHeight { get; set; }
		public string NextObjectId { get; set; }
		public MapLayer[] MapLayers { get; set; }
		public TileSet[] TileSets { get; set; }

		private IEvlalinLayer _layer;

		public TiledMap(Stream stream, IEvlalinLayer layer)
		{
			_layer = layer;
			// Get the xml as an xdoc
			var xml = XDocument.Load(stream);
			ParseXml(xml.Root);
		}

		public TiledMap(XElement element, IEvlalinLayer layer)
		{
			_layer = layer;
			ParseXml(element);
		}

		private void ParseXml(XElement element)
		{
			XElement mapElement = null;
			// Accepts either the map element itself or an element holding it as a direct child.
			if (element.Name == "map")
				mapElement = element;
			else
				mapElement = element.Element("map");

			Version = mapElement.Attribute("version")?.Value ?? "";
			TiledVersion = mapElement.Attribute("tiledversion")?.Value ?? "";
			Orientation = mapElement.Attribute("orientation")?.Value ?? "";
			RenderOrder = mapElement.Attribute("renderorder")?.Value ?? "";
			Width = int.Parse(mapElement.Attribute("width")?.Value ?? "0");
			Height = int.Parse(mapElement.Attribute("height")?.Value ?? "0");
			TileWidth = int.Parse(mapElement.Attribute("tilewidth")?.Value ?? "0");
			TileHeight = int.Parse(mapElement.Attribute("tileheight")?.Value ?? "0");
			NextObjectId = mapElement.Attribute("nextobjectid")?.Value ?? "";

			var tileSetElements = mapElement.Elements("tileset");
			var tileSets = new List<TileSet>();
			foreach(var tileSetElement in tileSetElements)
			{
				var source = tileSetElement.Attribute("source")?.Value;
				var firstGid = int.Parse(tileSetElement.Attribute("firstgid")?.Value ?? "0");
				// Each tileset is read from its own file, named by its source attribute, or from
				// the element itself when it is embedded in the map.
				var setObj = source != null ? _layer.FileSystem.GetFileStream(source) : new MemoryStream(System.Text.Encoding.UTF8.GetBytes(tileSetElement.ToString()));
				var set = new TileSet(setObj, firstGid);
				tileSets.Add(set);
			}
			TileSets = tileSets.ToArray();


			var layerElements = mapElement.Elements("layer");
			var mapLayers = new List<MapLayer>();
			foreach(var layerElement in layerElements)
			{
				var layer = new MapLayer(layerElement);
				mapLayers.Add(layer);
			}
			MapLayers = mapLayers.ToArray();
		}

		/// <summary>
		/// Tile size and offset come from the caller, not from the map's own TileWidth and
		/// TileHeight, so the map can be placed at another scale.
		/// </summary>
		public List<IGameObject> CreateMapObjects(int tileWidth, int tileHeight, int mapOffsetX, int mapOffsetY, float zlayer)
		{
			var ret = new List<IGameObject>();

			foreach(var layer in MapLayers)
			{
				for(var y = 0;y<layer.Data.Length;y++)
				{
					for (var x = 0; x < layer.Data[y].Length; x++)
					{
						// A gid of 0 marks an empty cell and creates nothing.
						if(layer.Data[y][x] != 0)
						{
							var go = CreateTile(layer.Data[y][x], x, y, tileWidth, tileHeight, mapOffsetX, mapOffsetY, zlayer);
							ret.Add(go);
						}
					}
				}
			}

			return ret;
		}

		public IGameObject CreateTile(int id, int posX, int posY, int tileWidth, int tileHeight, int offsetX, int offsetY, float zlayer)
		{
			var args = new Dictionary<string, object>();
			// Grid cell to pixels: column 3 with 32-pixel tiles and offset 10 gives X = 106.
			args.Add("X", posX * tileWidth + offsetX);
			args.Add("Y", posY * tileHeight + offsetY);
			args.Add("ZLayer", zlayer);
			args.Add("Width", tileWidth);
			args.Add("Height", tileHeight);
			var go = _layer.Factory.CreateObject<GameObject>(args);

			// Find the image in the tileset that holds this id: the last one whose first gid is
			// not above it
			var tileSet = TileSets.Where(x => x.FirstGid <= id).OrderBy(x => x.FirstGid).Last();
			// Tile IDs are local to their set. With sets starting at gids 1 and 65, gid 70 picks
			// the second set and looks for tile ID 5. Every gid used must have such a tile entry,
			// since its Source is read directly.
			var tile = tileSet.Tiles.Where(x => x.ID + tileSet.FirstGid == id).FirstOrDefault();

			args.Add("Texture:", tile.Source);
			// The single Texture: key makes the tile image the component's only texture.
			var spriteComp = _layer.Factory.CreateComponent<SpriteTextureCollection>(args, go);
			go.Components.Add(spriteComp);
			return go;
		}
	}
}
