using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main.Audio;

namespace Evlalin.Main
{
    /// <summary>
    /// A EvlalinLayer is the primary means to run the engine and have IGameObjects run on a single thread.
    /// </summary>
    public interface IEvlalinLayer
    {
        event DrawEvent OnDraw;
        event UpdateEvent OnUpdate;
        event ClickEvent OnClick;
        event MessageEvent OnMessage;
        /// <summary>
        /// Used to look up other game objects by name, such as a camera's follow target.
        /// </summary>
        IGameObjectFactory Factory { get; }
        /// <summary>
        /// For GameObjects to get other game objects from the ConfigurationLibrary
        /// </summary>
        object GetObjectByConfigName(string name);
        /// <summary>
        /// Returns the single instance of Evlalin.Main.Audio.SoundBank
        /// </summary>
        ISoundBank SoundBank { get; }
        /// <summary>
        /// Will Return a texture saved under the name , name.
        /// </summary>
        Texture2D GetTexture(string name);
        /// <summary>
        /// Will Return a SpriteFont saved under the name , name.
        /// </summary>
        SpriteFont GetFont(string name);

        #region Menu Support
        int MenuRows { get; }

        int MenuCols { get; }

        int MenuRowHeight { get; }

        int MenuColWidth { get; }
        #endregion

        #region Camera
        ICamera Camera { get; }
        /// <summary>
        /// Added to the layer offsets when placing full-screen backgrounds.
        /// </summary>
        int CameraXOffset { get; }
        int CameraYOffset { get; }
        #endregion

        IFileSystem FileSystem { get; }

        #region Layer Properties
        float Scale { get; }

        /// <summary>
        /// Size of the native coordinate space, where object positions, camera buffers and scroll
        /// bounds live.
        /// </summary>
        int NativeWidth { get; }

        int NativeHeight { get; }

        int ActualWidth { get; }

        int ActualHeight { get; }

        float HeightRatio { get; }

        float WidthRatio { get; }

        int VerticalOffset { get; }

        int HorizontalOffset { get; }
        #endregion

        #region Screen Helpers
        Tuple<int, int> ConvertNativeToScreen(int x, int y);
        Vector2 ConvertNativeToScreen(Vector2 vec);
        /// <summary>
        /// Maps a native-coordinate rectangle to screen pixels for drawing.
        /// </summary>
        Rectangle ConvertNativeToScreen(Rectangle rec);
        Rectangle ConvertNativeToScreen(int x, int y, int w, int h);
        /// <summary>
        /// Per-axis conversions. Applied to NativeWidth and NativeHeight, they give the full drawn
        /// screen size.
        /// </summary>
        int ConvertVerticalNativePixelToScreen(int nativePixel);
        int ConvertHorizontalNativePixelToScreen(int nativePixel);

        void UpdateScreenRec(int x, int y, int w, int h, ref Rectangle rec);
        #endregion


        void Update(GameTime gameTime);
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);
        /// <summary>
        /// Send a message
        /// </summary>
        /// <param name="from">Sender</param>
        /// <param name="to">Target that should receive the message</param>
        /// <param name="title">Title of the message</param>
        /// <param name="args">Args of the messae</param>
        void Disbatch(string from, string to, string title, Dictionary<string, object> args);
        /// <summary>
        /// Use when possible, send a fully constructed message
        /// </summary>
        void Disbatch(MessageArgs msg);
    }
}
