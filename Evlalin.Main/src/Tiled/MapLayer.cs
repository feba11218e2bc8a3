/*
 * Reads one layer of a Tiled map from XML into its name, size, pixel offsets and tile rows, with
 * the tile numbers kept as a jagged array of rows. All parsing happens in the constructor, and
 * only CSV-encoded layer data is accepted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Evlalin.Main.Tiled
{
    public class MapLayer
    {
        /// <summary>
        /// Accepts either the layer element itself or a parent that contains one.
        /// </summary>
        public MapLayer(XElement element)
        {
            if (element.Name != "layer")
                element = element.Element("layer");
            Name = element.Attribute("name")?.Value ?? "";
            // Missing width or height defaults to 1; these values are not checked against how many
            // rows and columns Data actually holds.
            Width = int.Parse(element.Attribute("width")?.Value ?? "1");
            Height = int.Parse(element.Attribute("height")?.Value ?? "1");
            // Offsets may be fractional, and missing ones are 0.
            OffsetX = float.Parse(element.Attribute("offsetx")?.Value ?? "0", CultureInfo.InvariantCulture);
            OffsetY = float.Parse(element.Attribute("offsety")?.Value ?? "0", CultureInfo.InvariantCulture);
            var data = element.Element("data");
            var encoding = data.Attribute("encoding")?.Value;
            // Any other encoding, or none at all, ends in the FormatException below.
            if (encoding == "csv")
            {
                var dataText = data?.Value ?? "";
                var lines = new List<int[]>();
                // split by new line symbol.
                var splits = dataText.Split('\n');
                foreach (var split in splits)
                {
                    // split by its gid divider
                    int[] line = split.Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).Select(x=> int.Parse(x)).ToArray();
                    // Empty entries are dropped before parsing, so a trailing comma or a blank
                    // line adds nothing: "1,2,\n3,4\n" gives the rows [1,2] and [3,4].
                    if(line.Length > 0)
                        lines.Add(line);
                }
                Data = lines.ToArray();
            }
            else
            {
                throw new FormatException(string.Format("Tile map layer is using an unsuported encoding '{0}'", encoding));
            }
        }
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public int[][] Data { get; set; }
    }
}
