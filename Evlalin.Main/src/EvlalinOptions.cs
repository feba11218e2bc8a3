/*
 * Settings the layer reads: loaded textures, sounds and named fonts, strings for game objects and
 * their templates, the graphics device and its manager, the windowed size, the full-screen flag
 * and a file system.
 */
using Evlalin.Main.Configuration;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Evlalin.Main
{
    public class EvlalinOptions
    {
        public List<Texture2D> Textures { get; set; }
        public List<SoundEffect> SoundEffects { get; set; }
        public Dictionary<string, SpriteFont> SpriteFonts { get; set; }

        public string GameObjects { get; set; }
        public string GameObjectConfigs { get; set; }

        public GraphicsDevice GraphicsDevice { get; set; }

        public GraphicsDeviceManager GraphicsDeviceManager {  get; set; }

        public int WindowWidth {  get; set; }
        public int WindowHeight { get; set; }

        public bool Fullscreen { get; set; }

        public IFileSystem FileSystem {  get; set; }
    }
}
