using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Evlalin.Main.RenderComponents;


namespace Evlalin.Main.Tiled
{
    /// <summary>
    /// Holds a map read from XML and turns each layer cell into a game object with a sprite
    /// component. Every tile set is read through the layer's file system while parsing, so the
    /// layer must be set before ParseXml runs.
    /// </summary>
    public class TiledMap
    {
        private IEvlalinLayer _layer = null;

        public TiledMap(Stream stream, IEvlalinLayer layer)
        {
            _layer = layer;

            // Read XML file to be deserialized into this object
            XDocument xmlDocument = XDocument.Load(stream);
            ParseXml(xmlDocument.Root);
        }

        public TiledMap(XElement element, IEvlalinLayer layer)
        {
            _layer = layer;
            ParseXml(element);
        }

        private void ParseXml(XElement element)
        {
            XElement xmlElement = null;

            // Accepts either the map element itself or a parent that contains it. If neither holds
            // a map, xmlElement stays null and the attribute reads below throw.
            if (element.Name == "map")
                xmlElement = element;
            else
                xmlElement = element.Element("map");  

            // read the map root element attributes
            Version = xmlElement.Attribute("version")?.Value ?? "";
            TiledVersion = xmlElement.Attribute("tiledversion")?.Value ?? "";
            Orientation = xmlElement.Attribute("orientation")?.Value ?? "";
            RenderOrder = xmlElement.Attribute("renderorder")?.Value ?? "";
            // A missing numeric attribute falls back to "0". A present but non-numeric one still
            // makes Int32.Parse throw.
            Width = Int32.Parse(xmlElement.Attribute("width")?.Value ?? "0");
            Height = Int32.Parse(xmlElement.Attribute("height")?.Value ?? "0");
            TileWidth = Int32.Parse(xmlElement.Attribute("tilewidth")?.Value ?? "0");
            TileHeight = Int32.Parse(xmlElement.Attribute("tileheight")?.Value ?? "0");
            NextObjectId = xmlElement.Attribute("nextobjectid")?.Value ?? "";

            IEnumerable<XElement> xmlTileSets = xmlElement.Elements("tileset");
            List<TileSet> tileSets = new List<TileSet>();
            foreach (XElement tileSetElement in xmlTileSets)
            {
                // what is the name of the file?
                string tileSetSource = tileSetElement.Attribute("source")?.Value;
                // firstgid defaults to 0 when absent. It is stored on the TileSet but not used
                // when tiles are looked up in CreateTile.
                int tileSetGid = Int32.Parse(tileSetElement.Attribute("firstgid")?.Value ?? "0");
                // get it in a stream
                Stream tileSet = _layer.FileSystem.GetFileStream(tileSetSource);

                TileSet newTileSet = new TileSet(tileSet, tileSetGid);
                tileSets.Add(newTileSet);
            }
            TileSets = tileSets.ToArray();

            IEnumerable<XElement> xmlLayers = xmlElement.Elements("layer");
            List<MapLayer> mapLayers = new List<MapLayer>();
            foreach (XElement layerElement in xmlLayers)
            {
                MapLayer newLayer = new MapLayer(layerElement);
                mapLayers.Add(newLayer);
            }

            MapLayers = mapLayers.ToArray();
        }

        /// <summary>
        /// Creates one object for every cell of every layer, empty cells included, in row-major
        /// order. A map with 2 layers of 10x8 cells yields 160 objects.
        /// </summary>
        public List<IGameObject> CreateMapObjects(int tileWidth, int tileHeight, int mapOffsetX, int mapOffsetY, float zlayer)
        {
            List<IGameObject> gameObjects = new List<IGameObject>();

            foreach (MapLayer layer in MapLayers)
            {
                // Data is treated as jagged, so rows may differ in length.
                for (int row = 0; row < layer.Data.Length; row++)
                {
                    for (int col = 0; col < layer.Data[row].Length; col++)
                    {
                        IGameObject tileGameObject = CreateTile(layer.Data[row][col], col, row, tileWidth, tileHeight, mapOffsetX, mapOffsetY, zlayer);
                        gameObjects.Add(tileGameObject);
                    }
                }
            }

            return gameObjects;
        }

        public IGameObject CreateTile(int id, int posX, int posY, int tileWidth, int tileHeight, int offsetX, int offsetY, float zlayer)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // Cell position is grid index times tile size plus offset. Column 3 with 32-pixel
            // tiles and offset 16 gives X = 112.
            args.Add("X", posX * tileWidth + offsetX);
            args.Add("Y", posY * tileHeight + offsetY);
            args.Add("ZLayer", zlayer);
            args.Add("Width", tileWidth);
            args.Add("Height", tileHeight);
            IGameObject tileGameObject = _layer.Factory.CreateObject<GameObject>(args);

            // Only the first tile set is searched, and a tile id is matched as ID + 1. A cell id
            // with no matching tile makes FirstOrDefault return null, and reading Source then
            // throws.
            string source = TileSets[0].Tiles.Where(x => x.ID + 1 == id).FirstOrDefault().Source;
            // The key has nothing after "Texture:", so the name recorded by
            // SpriteTextureCollection is an empty string.
            args.Add("Texture:", source);
            IComponent spriteTextureComponent = _layer.Factory.CreateComponent<SpriteTextureCollection>(args, tileGameObject);
            tileGameObject.Components.Add(spriteTextureComponent);

            return tileGameObject;
        }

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
    }
}
