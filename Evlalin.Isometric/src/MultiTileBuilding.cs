/*
 * Builds a building out of IsoTile children from configuration keys of the form Tile:x-y, where
 * each value names that tile's texture. The tile size is read before the loop because it scales
 * every grid offset. Grid positions are relative to the building's own X and Y.
 */
using Evlalin.Main;
using System;
using System.Collections.Generic;

namespace Evlalin.Isometric
{
    public class MultiTileBuilding : GameObject
    {
        public const string ARG_Tile = "Tile:";

        public const string ARG_TileSize = "TileSize";
        public const int DEFAULT_TileSize = 32;
        private int _tileSize = DEFAULT_TileSize;

        public MultiTileBuilding(IEvlalinLayer layer) : base(layer)
        {
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            Configurable.InitInt(args, ARG_TileSize, ref _tileSize);

            // One dictionary is cleared and refilled for each tile, so CreateObject receives the
            // same instance every time.
            Dictionary<string, object> mapping = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kvp in args)
            {
                string val = kvp.Value as string;
                // Keys without the prefix are other settings and are skipped, as are tile keys
                // whose position lacks a dash or has a part that is not an integer.
                if (kvp.Key.StartsWith(ARG_Tile))
                {
                    string[] parts = kvp.Key.Split(':');
                    if (parts.Length >= 2)
                    {
                        string pos = parts[1];
                        // Parts beyond the second are ignored, as in Tile:1-2-3. A negative
                        // position such as Tile:-1-0 splits into an empty first part, fails to
                        // parse and is skipped.
                        string[] nums = pos.Split('-');
                        if (nums.Length > 1)
                        {
                            int x, y;
                            if(Int32.TryParse(nums[0], out x) && Int32.TryParse(nums[1], out y))
                            {
                                // For key Tile:2-1 with tile size 32 and the building at (100,
                                // 50), the tile goes to (164, 82) with a size of 32 by 32.
                                mapping.Clear();
                                mapping.Add("X", X + x * _tileSize);
                                mapping.Add("Y", Y + y * _tileSize);
                                mapping.Add("Width", _tileSize);
                                mapping.Add("Height", _tileSize);
                                mapping.Add("Texture", val);
                                AddChild(_engine.Factory.CreateObject<IsoTile>(mapping));
                            }
                        }

                    }
                }
            }
        }

    }
}
