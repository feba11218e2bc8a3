using System;
using System.Collections.Generic;
using System.Linq;
using Evlalin.Main.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main
{
    /// <summary>
    /// Third party application must implement this interface.
    /// </summary>
    public interface IEvlalinLayer
    {
        /// <summary>
        /// Occurs when game draw event.
        /// </summary>
        event DrawEvent OnDraw;

        /// <summary>
        /// Occurs when game update event.
        /// </summary>
        event UpdateEvent OnUpdate;

        /// <summary>
        /// Occurs when mouse is clicked.
        /// </summary>
        event ClickEvent OnClick;

        /// <summary>
        /// Occurs when component sends message to another component.
        /// </summary>
        event MessageEvent OnMessage;

        /// <summary>
        /// Factory object allows us to create new objects "on the fly".
        /// </summary>
        IGameObjectFactory Factory { get; }

        /// <summary>
        /// Retrieves an objects from the GameObjects config condig using the name of the specified object.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        object GetObjectByConfigName(string name);

        /// <summary>
        /// Responsible for the sound and music control of the game.
        /// </summary>
        ISoundBank SoundBank { get; }

        /// <summary>
        /// Retrieves texture using the specified file name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Texture2D GetTexture(string name);

        /// <summary>
        /// Retrieves font using the specified font name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        SpriteFont GetFont(string name);

        /// <summary>
        /// Rows in the menuing system.
        /// </summary>
        int MenuRows { get; }

        /// <summary>
        /// Columns in the menuing system.
        /// </summary>
        int MenuCols { get; }

        /// <summary>
        /// Height of menu row.
        /// </summary>
        int MenuRowHeight { get; }

        /// <summary>
        /// Width of the menu column.
        /// </summary>
        int MenuColWidth { get; }

        /// <summary>
        /// Instance of the Camera object.
        /// </summary>
        ICamera Camera { get; }

        /// <summary>
        /// The horizontal offset of the camera.
        /// </summary>
        int CameraXOffset { get; }

        /// <summary>
        /// The veritical offset of the camera.
        /// </summary>
        int CameraYOffset { get; }

        /// <summary>
        /// The file system used to retrieve streams for files.
        /// </summary>
        IFileSystem FileSystem { get; }

        /// <summary>
        /// Ultimate scale of all of the objects on the screen.
        /// </summary>
        float Scale { get; }

        /// <summary>
        /// The screen will be this wide.
        /// </summary>
        int NativeWidth { get; }

        /// <summary>
        /// Screeen will be this high.
        /// </summary>
        int NativeHeight { get; }

        /// <summary>
        /// With of the screen.
        /// </summary>
        int ActualWidth { get; }

        /// <summary>
        /// Height of the screen.
        /// </summary>
        int ActualHeight { get; }

        /// <summary>
        /// Ratio that is actual pixel height to the native pixel height.
        /// </summary>
        float HeightRatio { get; }

        /// <summary>
        /// Ratio that the actual pixel width to the native pixel width.
        /// </summary>
        float WidthRatio { get; }

        /// <summary>
        /// The actual left hand edge of the viewport.
        /// </summary>
        int VerticalOffset { get; }

        /// <summary>
        /// The actual top of the viewport.
        /// </summary>
        int HorizontalOffset { get; }

        /// <summary>
        /// Converts native x,y point to actual x,y coordinates.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        Tuple<int, int> ConvertNativeToScreen(int x, int y);

        /// <summary>
        /// Converts native point to actual vector .
        /// </summary>
        /// <param name="vec"></param>
        /// <returns></returns>
        Vector2 ConvertNativeToScreen(Vector2 vec);

        /// <summary>
        ///  Convert native rectangle to actual rectangle.
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        Rectangle ConvertNativeToScreen(Rectangle rec);

        /// <summary>
        /// Converts native x, y, width and height to actual x, y, width and height.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        Rectangle ConvertNativeToScreen(int x, int y, int w, int h);

        /// <summary>
        /// Converts native pixel to actual pixel in terms of height.
        /// </summary>
        /// <param name="nativePixel"></param>
        /// <returns></returns>
        int ConvertVerticalNativePixelToScreen(int nativePixel);

        /// <summary>
        /// Converts native pixel to actual pixel in terms of width.
        /// </summary>
        /// <param name="nativePixel"></param>
        /// <returns></returns>
        int ConvertHorizontalNativePixelToScreen(int nativePixel);

        /// <summary>
        /// Updates the specified rectangle from the native to actual scale.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="rec"></param>
        void UpdateScreenRec(int x, int y, int w, int h, ref Rectangle rec);

        /// <summary>
        /// Executed at the begining of the update cycle. Triggeres the Update event.
        /// </summary>
        /// <param name="gameTime"></param>
        void Update(GameTime gameTime);

        /// <summary>
        /// Executed at the begining of the draw cycle. Triggers the Draw event.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        void Draw(GameTime gameTime, SpriteBatch spriteBatch);

        /// <summary>
        /// Send a message to specified game object.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="title"></param>
        /// <param name="args"></param>
        void Disbatch(string from, string to, string title, Dictionary<string,object> args);

        /// <summary>
        /// Send a message to specified game object.
        /// </summary>
        /// <param name="msg"></param>
        void Disbatch(MessageArgs msg);
    }
}
