/*
 * Reads one tile of a Tiled tileset from its XML node: the tile number, the image size, an asset
 * path derived from the image source, and any collision rectangles given as object children.
 * TileCollisonDesc is a plain holder for one such rectangle, in float units as written in the XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Evlalin.Main.Tiled
{
    public class Tile
    {
        /// <summary>
        /// Requires an image child element with a source attribute, or this throws.
        /// </summary>
        public Tile(XElement tileNode)
        {
            // A missing id or image size reads as 0 rather than failing.
            this.ID = int.Parse(tileNode.Attribute("id")?.Value ?? "0");
            var imageNode = tileNode.Element("image");
            this.Width = int.Parse(imageNode.Attribute("width")?.Value ?? "0");
            this.Height= int.Parse(imageNode.Attribute("height")?.Value ?? "0");
            this.Source = imageNode.Attribute("source")?.Value;
            // Traced example: "../Content/Tiles/grass.png" becomes "/Tiles/grass.png" here, then
            // "Tiles/grass.png", then "Tiles/grass" once the extension is dropped, and finally
            // Tiles\grass.
            if (this.Source.Contains("Content"))
            {
                // Keeps only the path after the first "Content" segment, so it becomes relative to
                // the content root.
                this.Source = this.Source.Split(new string[] { "Content" }, StringSplitOptions.None)[1];
            }
            if (this.Source[0] == '/')
                this.Source = this.Source.Substring(1);
            if (this.Source.Contains("."))
                this.Source = System.IO.Path.ChangeExtension(this.Source, null);
            // Slashes become backslashes in the asset path.
            this.Source = this.Source.Replace('/', '\\');
            var objectNodes = tileNode.Elements("object");
            var tileDescList = new List<TileCollisonDesc>();
            // Each object child becomes one rectangle; absent attributes give 0, and numbers are
            // parsed with the invariant culture, so a dot is the decimal separator whatever the
            // machine's locale.
            foreach (var obj in objectNodes)
            {
                var desc = new TileCollisonDesc()
                {
                    X = float.Parse(obj.Attribute("x")?.Value ?? "0", CultureInfo.InvariantCulture),
                    Y = float.Parse(obj.Attribute("y")?.Value ?? "0", CultureInfo.InvariantCulture),
                    Width = float.Parse(obj.Attribute("width")?.Value ?? "0", CultureInfo.InvariantCulture),
                    Height = float.Parse(obj.Attribute("height")?.Value ?? "0", CultureInfo.InvariantCulture)
                };
                tileDescList.Add(desc);
            }
            this.TileCollisionDesc = tileDescList.ToArray();
        }
        public int ID { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Source { get; set; }
        public TileCollisonDesc[] TileCollisionDesc { get; set; }
    }
    public class TileCollisonDesc
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }
}
