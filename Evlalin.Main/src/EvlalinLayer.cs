/*
 * Maps a fixed 800x480 native surface onto the real window, turns mouse and touch input into click
 * events, and fans update, draw and message calls out to event subscribers. Game objects come from
 * JSON: LoadGameObjectConfigs stores named templates that GetObjectByConfigName later builds from,
 * while LoadGameObjects creates a list at once through Factory. CalculateViewPort sets Scale and
 * the offsets, which every conversion and ClickArgs.Parse depend on, so it has to run before input
 * is parsed.
 */
using Evlalin.Main.Audio;
using Evlalin.Main.Configuration;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evlalin.Main
{
    public class EvlalinLayer : IEvlalinLayer
    {
        public IGameObjectFactory Factory  {  get;  protected set; }
        public ISoundBank SoundBank {  get;  protected set; }

        public IFileSystem FileSystem {  get; protected set; }



        public event DrawEvent OnDraw;
        public event UpdateEvent OnUpdate;
        public event ClickEvent OnClick;
        public event MessageEvent OnMessage;

        /// <summary>
        /// A null string is ignored. Any failure, in parsing or in CreateObject, is rethrown as an
        /// Exception naming 'GameObjects' with the original as InnerException, and the created
        /// objects are not kept here.
        /// </summary>
        public void LoadGameObjects(string gameObjectsJson)
        {
            if (gameObjectsJson != null)
            {

                try
                {
                    var created = JsonConvert.DeserializeObject<List<GameObjectConfig>>(gameObjectsJson);
                    foreach (var gameObject in created)
                    {

                        gameObject.CreateObject(Factory, null);
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Failed to parse 'GameObjects'", e);
                }
            }
        }

        /// <summary>
        /// Replaces the whole name-to-template dictionary; a null string keeps the current one, and
        /// parse errors are wrapped as in LoadGameObjects.
        /// </summary>
        public void LoadGameObjectConfigs(string configJson)
        {
            if (configJson != null)
            {
                try
                {
                    _configList = JsonConvert.DeserializeObject<Dictionary<string, GameObjectConfig>>(configJson);
                }
                catch (Exception e)
                {
                    throw new Exception("Failed to parse 'GameObjectConfigs'", e);
                }
            }
        }

        /// <summary>
        /// Runs CreateObject on the stored template on each call; gives null when no templates are
        /// loaded or the name is unknown.
        /// </summary>
        public object GetObjectByConfigName(string name)
        {
            if (_configList == null)
                return null;

            if (!_configList.ContainsKey(name))
                return null;

            return _configList[name].CreateObject(Factory, null);
        }

        /// <summary>
        /// Full screen takes the adapter's current display size, and windowed restores WindowWidth
        /// and WindowHeight. In both branches ResizeGameObjects runs after CalculateViewPort, so
        /// objects resize against the new Scale and offsets.
        /// </summary>
        public void ToggleFullScreen()
        {
            _options.Fullscreen = !_options.Fullscreen;

            if (_options.Fullscreen)
            {
                _options.GraphicsDeviceManager.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
                _options.GraphicsDeviceManager.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                _options.GraphicsDeviceManager.IsFullScreen = true;
                _options.GraphicsDeviceManager.ApplyChanges();
                CalculateViewPort(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height);
                Factory.ResizeGameObjects();
            }
            else
            {
                _options.GraphicsDeviceManager.PreferredBackBufferHeight = _options.WindowHeight;
                _options.GraphicsDeviceManager.PreferredBackBufferWidth = _options.WindowWidth;
                _options.GraphicsDeviceManager.IsFullScreen = false;
                _options.GraphicsDeviceManager.ApplyChanges();
                CalculateViewPort(_options.WindowWidth, _options.WindowHeight);
                Factory.ResizeGameObjects();
            }
        }

        /// <summary>
        /// this is the native screen of the game screen
        /// there are eight rows on the screen delinated by y
        /// </summary>
        public int MenuRows { get { return 8; } }
        /// <summary>
        /// this is the native screen of the game screen
        /// there are twelve columns on the screen delinated by x
        /// </summary>
        public int MenuCols { get { return 12; } }

        /// <summary>
        /// Filled on first read: 480 / 8 gives rows of 60 native pixels.
        /// </summary>
        protected int? _MenuRowHeight = null;
        /// <summary>
        /// this is the native height of each of the rows on the game screen
        /// </summary>
        public int MenuRowHeight
        {
            get
            {
                if (!_MenuRowHeight.HasValue)
                    _MenuRowHeight = NativeHeight / MenuRows;
                return _MenuRowHeight.Value;
            }
        }

        /// <summary>
        /// Static, unlike _MenuRowHeight, so one cached value is shared by every layer; 800 / 12
        /// truncates to 66, so twelve columns cover 792 of the 800 pixels.
        /// </summary>
        private static int? _MenuColWidth = null;


        public int MenuColWidth
        {
            get
            {
                if (!_MenuColWidth.HasValue)
                    _MenuColWidth = NativeWidth / MenuCols;
                return _MenuColWidth.Value;
            }
        }




        /// <summary>
        /// Replaced only on frames with the left button down, so after a release the next press
        /// links back to the last sample of the earlier press.
        /// </summary>
        protected ClickArgs _previousMouse = null;

        public ICamera Camera { get; protected set; }
        /// <summary>
        /// The camera position is truncated toward zero, or is 0 with no camera; X 12.7 gives 12
        /// and X -3.4 gives -3.
        /// </summary>
        public int CameraXOffset { get { return (int?)Camera?.Position.X ?? 0; } }
        public int CameraYOffset { get { return (int?)Camera?.Position.Y ?? 0; } }




        /// <summary>
        /// Exact Name matches come first. A Color name is tried only after that, and the texture it
        /// creates is added to Textures, so later calls find it by name.
        /// </summary>
        public Texture2D GetTexture(string name)
        {
            if (name == null)
                return null;

            var rtn = _options.Textures.FirstOrDefault(x => x.Name == name);
            if (rtn == null)
                rtn = FindTextureByColorName(name);
            return rtn;
        }

        public SpriteFont GetFont(string name)
        {
            if (_options.SpriteFonts.ContainsKey(name))
                return _options.SpriteFonts[name];
            else
                return null;
        }

        /// <summary>
        /// Creates a 1x1 texture in the named colour on _options.GraphicsDevice; a name that is not
        /// a Color property gives null.
        /// </summary>
        protected Texture2D FindTextureByColorName(string name)
        {
            Color? color = null;
            PropertyInfo propInfo = typeof(Color).GetRuntimeProperty(name);
            if (propInfo != null)
                color = (Color)propInfo.GetValue(null, null);

            if (color.HasValue)
            {
                var rtn = new Texture2D(_options.GraphicsDevice, 1, 1);
                rtn.SetData(new Color[] { color.Value });
                rtn.Name = name;

                _options.Textures.Add(rtn);
                return rtn;
            }
            else
                return null;
        }

        public float Scale { get; protected set; }
        public int NativeWidth { get { return 800; } }
        public int NativeHeight {  get { return 480; } }
        public int ActualWidth { get; protected set; }
        public int ActualHeight { get; protected set; }
        public float HeightRatio { get; protected set; }
        public float WidthRatio { get; protected set; }
        public int VerticalOffset {  get; protected set; }
        public int HorizontalOffset {  get; protected set; }

        /// <summary>
        /// Scales by the smaller of the two ratios to keep the aspect ratio, then centres the
        /// native surface on the other axis. Example: 1920x1080 gives ratios 2.4 and 2.25, so Scale
        /// is 2.25 and the width becomes 1800. The 120 spare pixels give a HorizontalOffset of 60.
        /// With 1024x768, Scale is 1.28 and the height 614.4, so the spare 153 pixels give a
        /// VerticalOffset of 76.
        /// </summary>
        protected virtual void CalculateViewPort(int actualWidth, int actualHeight)
        {
            float width_ratio = (float)actualWidth / NativeWidth;
            float height_ratio = (float)actualHeight / NativeHeight;


            ActualWidth = actualWidth;
            ActualHeight = actualHeight;
            HeightRatio = height_ratio;
            WidthRatio = width_ratio;

            if (width_ratio == 1 &&
                height_ratio == 1)
            {
                Scale = 1;
                VerticalOffset = 0;
                HorizontalOffset = 0;
            }
            else if (width_ratio == height_ratio)
            {
                Scale = height_ratio;
                VerticalOffset = 0;
                HorizontalOffset = 0;
            }
            else if (width_ratio > height_ratio)
            {
                Scale = height_ratio;
                var nativeWidth = NativeWidth * height_ratio;
                var emptyWidth = (int)(actualWidth - nativeWidth);
                var horizontalOffset = (int)(emptyWidth / 2.0);
                HorizontalOffset = horizontalOffset;
                VerticalOffset = 0;
            }
            else
            {
                Scale = width_ratio;
                var nativeHeight = NativeHeight * width_ratio;
                var emptyHeight = (int)(actualHeight - nativeHeight);
                var verticalOffset = (int)(emptyHeight / 2.0);
                VerticalOffset = verticalOffset;
                HorizontalOffset = 0;
            }

        }

        /// <summary>
        /// Scales, adds the centring offset, then truncates; with Scale 2.25 and HorizontalOffset
        /// 60, native (100, 40) becomes (285, 90).
        /// </summary>
        public Tuple<int, int> ConvertNativeToScreen(int x, int y)
        {
            return new Tuple<int, int>((int)(HorizontalOffset + x * Scale), (int)(VerticalOffset + y * Scale));
        }

        public Vector2 ConvertNativeToScreen(Vector2 vec)
        {
            return new Vector2((int)(HorizontalOffset + vec.X * Scale), (int)(VerticalOffset + vec.Y * Scale));
        }
        /// <summary>
        /// Only the position gets the offset; width and height are just scaled, each truncated on
        /// its own.
        /// </summary>
        public Rectangle ConvertNativeToScreen(Rectangle rec)
        {
            return new Rectangle((int)(HorizontalOffset + rec.X * Scale), (int)(VerticalOffset + rec.Y * Scale), (int)(rec.Width * Scale), (int)(rec.Height * Scale));
        }

        public Rectangle ConvertNativeToScreen(int x, int y, int w, int h)
        {
            return new Rectangle((int)(HorizontalOffset + x * Scale), (int)(VerticalOffset + y * Scale), (int)(w * Scale), (int)(h * Scale));
        }
        public void UpdateScreenRec(int x, int y, int w, int h, ref Rectangle rec)
        {
            rec.X = (int)(HorizontalOffset + x * Scale);
            rec.Y = (int)(VerticalOffset + y * Scale);
            rec.Width = (int)(w * Scale);
            rec.Height = (int)(h * Scale);
        }

        /// <summary>
        /// Only sizes dependent on window vertical aix
        /// </summary>
        public int ConvertVerticalNativePixelToScreen(int nativePixel)
        {
            return (int)(nativePixel * Scale);
        }


        /// <summary>
        /// Scales a length only, with no offset, so it suits sizes and not positions; it matches
        /// the vertical version because one Scale serves both axes.
        /// </summary>
        public int ConvertHorizontalNativePixelToScreen(int nativePixel)
        {
            return (int)(nativePixel * Scale);
        }



        /// <summary>
        /// The mouse raises a click only while its left button is down. Every touch point raises
        /// its own click, and OnUpdate fires after all clicks, so update handlers run once this
        /// frame's input has been delivered.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            var mouse = Mouse.GetState();


            if (mouse.LeftButton == ButtonState.Pressed)
            {
                var click = ClickArgs.Parse(mouse, this);
                click.GameTime = gameTime;
                click.Previous = _previousMouse;
                if (OnClick != null)
                    OnClick.Invoke(click);

                _previousMouse = click;
            }

            var touchCollection = TouchPanel.GetState();

            foreach (var item in touchCollection)
            {
                var click = ClickArgs.Parse(item, this);
                click.GameTime = gameTime;
                // A touch with no earlier location leaves previous as a default TouchLocation,
                // whose State is Invalid, and it is still parsed into Previous.
                item.TryGetPreviousLocation(out TouchLocation previous);
                click.Previous = ClickArgs.Parse(previous, this);

                if (OnClick != null)
                    OnClick.Invoke(click);
            }



            if (OnUpdate != null)
                OnUpdate.Invoke(new UpdateArgs() { GameTime = gameTime });
        }

        /// <summary>
        /// Passes the caller's SpriteBatch through without beginning or ending it.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (OnDraw != null)
                OnDraw.Invoke(new DrawArgs() { GameTime = gameTime, SpriteBatch = spriteBatch, GraphicsDevice = _options.GraphicsDevice });
        }

        /// <summary>
        /// Routes through the virtual MessageArgs overload, so a subclass that overrides it also
        /// sees messages sent this way.
        /// </summary>
        public virtual void Disbatch(string from, string to, string title, Dictionary<string, object> args)
        {
            var msg = new MessageArgs()
            {
                From = from,
                To = to,
                Title = title,
                Args = args
            };

            Disbatch(msg);
        }

        public virtual void Disbatch(MessageArgs msg)
        {
            if (OnMessage != null)
                OnMessage.Invoke(msg);
        }


        /// <summary>
        /// Supplies the textures, fonts, graphics device and window sizes read by the lookups, Draw
        /// and ToggleFullScreen.
        /// </summary>
        protected EvlalinOptions _options = null;



        public Dictionary<string, GameObjectConfig> _configList = null;
    }
}
