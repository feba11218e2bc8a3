/*
 * Loads a Tiled map through the engine file system and has it create the level's objects, then
 * keeps grid tiles placed when resized. Initialize reads the tile size and world offsets first
 * because map creation uses them. The same TileSize is passed as both tile width and height, along
 * with the object's Z. Size hands these three settings to each IIsoTile child.
 */
using Evlalin.Main;
using Evlalin.Main.Tiled;
using System.Collections.Generic;
using System.IO;

namespace Evlalin.Isometric
{
    public class LevelIsoMap : GameObject
    {
        public const string ARG_TileSize = "TileSize";
        public const string ARG_TiledMap = "TiledMap";
        public const string ARG_WorldXOffset = "WorldXOffset";
        public const string ARG_WorldYOffset = "WorldYOffset";

        public int TileSize { get; set; }
        public int WorldOffsetX { get; set; }
        public int WorldOffsetY { get; set; }

        private TiledMap _tiledMap = null;

        public LevelIsoMap(IEvlalinLayer layer) : base(layer)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            // Resetting to 0 before each read keeps one setting's value from carrying into the
            // next.
            int value = 0;
            Configurable.InitInt(args, ARG_TileSize , ref value);
            TileSize = value;

            value = 0;
            Configurable.InitInt(args, ARG_WorldXOffset, ref value);
            WorldOffsetX = value;

            value = 0;
            Configurable.InitInt(args, ARG_WorldYOffset, ref value);
            WorldOffsetY = value;

            string mapAsset = Configurable.InitString(ARG_TiledMap, args);
            // Without a map asset, no stream is opened and no objects are created.
            if (mapAsset != null)
            {
                Stream s = _engine.FileSystem.GetFileStream(mapAsset);
                _tiledMap = new TiledMap(s, _engine);
            }

            if (_tiledMap != null)
            {
                _tiledMap.CreateMapObjects(TileSize, TileSize, WorldOffsetX, WorldOffsetY, Z);
            }
        }

        public override void Size()
        {
            // Each tile child recomputes its own screen rectangle from the shared tile size and
            // world offsets.
            List<IGameObject> children = FindChildrenByType<IIsoTile>();
            foreach(IIsoTile child in children)
            {
                child.Size(TileSize, WorldOffsetX, WorldOffsetY);
            }
        }
    }
}
