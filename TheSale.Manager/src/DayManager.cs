/*
 * Runs the day clock and the transitions between days. StartGame plays the intro slides, places
 * the player and broadcasts day 1. Each PlaylistFinished resumes physics and starts the stopwatch,
 * and conversation start and stop messages pause and resume it. Update announces the seconds
 * remaining. When the day runs out, Update checks the balance last received from CashBalanceUpdate
 * and either broadcasts the next day with rent and food or restarts at day 1. Either way a slide
 * playlist is queued, and the clock waits for its PlaylistFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evlalin.Dialog;
using Evlalin.Main;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evlalin.Main.Playback;

using Evlalin.Main.Menus;
using Evlalin.Main.Playback.Media;
using Evlalin.Physics;
using Evlalin.Physics.Components;
using System.Diagnostics;

namespace TheSale.Manager
{
    /// <summary>
    /// Runs the day timer and deducts rent and food when a day ends; when the balance is negative
    /// it shows the broke and credits slides and restarts at day 1.
    /// </summary>
    public class DayManager : GameObject
    {
        /// <summary>
        /// SetPlayerPos looks the player up by this name, so it must match the object that carries
        /// the physics body component.
        /// </summary>
        public const string PlayerObjName = "OldMan";

        public const string ARG_PhysicsWorldName = "PhysicsWorldName";
        /// <summary>
        /// Read as whole seconds and compared against the stopwatch's TotalSeconds; the default day
        /// is 90 seconds.
        /// </summary>
        public const string ARG_DayLength = "DayLength";
        /// <summary>
        /// RentAmount and FoodAmount are passed on unchanged in each ordinary DayChange and also
        /// appear as-is on the stat slide; each defaults to 10.
        /// </summary>
        public const string ARG_RentAmount = "RentAmount";
        public const string ARG_FoodAmount = "FoodAmount";
        /// <summary>
        /// Points are given as "x,y;x,y". A malformed entry throws while parsing.
        /// </summary>
        public const string ARG_StartingPoints = "StartingPoints";

        /// <summary>
        /// Stop keeps the time already counted, so pausing for a conversation and starting again
        /// continues the same day; only Reset at the end of a day brings it back to zero.
        /// </summary>
        Stopwatch _dayTimer;

        string _physicsWorldName;
        IPhysicsWorld _world;
        
        int _dayLength = 90;
        int _rent = 10;
        int _food = 10;
        /// <summary>
        /// Starts at 1 and goes up by one for each day survived; a negative balance sets it back to
        /// 1.
        /// </summary>
        int _dayCount = 1;
        /// <summary>
        /// Mirrors the last BalanceInt broadcast. It starts at 0, so a day that ends before any
        /// balance update is treated as solvent.
        /// </summary>
        int _curCash = 0;
        /// <summary>
        /// Set by the first PlaylistFinished and never cleared, so from then on Update checks the
        /// stopwatch every frame, including while later slide shows play.
        /// </summary>
        bool _timerRunning = false;
        /// <summary>
        /// -1 can never equal a real remaining time, because the day ends before the remaining
        /// value drops below zero; this forces the next value to be announced.
        /// </summary>
        int _lastAnnouncedTime = -1;

        /// <summary>
        /// Created in Initialize, so SetPlayerPos can only run after Initialize.
        /// </summary>
        Random rnd = null;
        List<Vector2> _startingPoints = null;

        public DayManager(IEvlalinLayer layer) : base(layer)
        {

        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            _dayTimer = new Stopwatch();
            rnd = new Random();

            _physicsWorldName = Configurable.InitString(ARG_PhysicsWorldName, args);
            _world = (IPhysicsWorld)_engine.Factory.FindGameObjectByName(_physicsWorldName);

            Configurable.InitInt(args, ARG_DayLength, ref _dayLength);
            Configurable.InitInt(args, ARG_RentAmount, ref _rent);
            Configurable.InitInt(args, ARG_FoodAmount, ref _food);

            // For example, "100,200;300,400" yields two points, (100, 200) and (300, 400), and
            // SetPlayerPos picks between them.
            var pointsStr = Configurable.InitString(ARG_StartingPoints, args);
            _startingPoints = new List<Vector2>();
            if (!string.IsNullOrWhiteSpace(pointsStr))
            {
                var startingPoints = pointsStr.Split(';');
                foreach(var point in startingPoints)
                {
                    var cords = point.Split(',');
                    _startingPoints.Add(new Vector2(float.Parse(cords[0]), float.Parse(cords[1])));
                }
            }

            // With no points configured, the player always starts at (450, 400).
            if (_startingPoints.Count == 0)
                _startingPoints.Add(new Vector2(450.0f, 400));
        }

        /// <summary>
        /// Does nothing until the first playlist has finished and set _timerRunning.
        /// </summary>
        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            if (_timerRunning)
            {
                // The timer counts only time outside conversations, because it is paused and
                // resumed on the conversation messages.
                if (_dayTimer.Elapsed.TotalSeconds > _dayLength)
                {
                    // Stopping and resetting here means that, until the next PlaylistFinished,
                    // elapsed time reads 0 and the else branch announces the full day length once.
                    _dayTimer.Stop();
                    _dayTimer.Reset();
                    _lastAnnouncedTime = -1;
                    // Physics stays paused through the slides that follow and is resumed only by
                    // PlaylistFinished.
                    _world.PhysicsRunning = false;

                    // The balance last reported decides the outcome. Zero still counts as solvent,
                    // so going broke needs a negative balance.
                    if(_curCash >= 0)
                    {
                        // Incremented before the broadcast, so both the DayChange message and the
                        // slides show the new number; for example, day 3 ending sends Day 4.
                        _dayCount++;
                        // Rent and food are sent as given and CashManager adds them, so deductions
                        // need negative configured values.
                        _engine.Disbatch("DayManager",
                           "All",
                           "DayChange",
                           new Dictionary<string, object>
                           {
                                {"Day", _dayCount },
                                {"DayStr", _dayCount.ToString() },
                                {"Rent", _rent },
                                {"Food", _food }
                           }
                       );

                        // Each slide is shown for 3 seconds on the "Black" texture, with its text
                        // in Font2.
                        SlideMedia daySlide = new SlideMedia(
                            new Dictionary<string, object>
                            {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", string.Format("Day {0}", _dayCount)},
                                { "Font", "Font2" }
                            },
                            _engine
                        );

                        // Shows the configured rent and food values exactly as they are sent,
                        // signs included.
                        SlideMedia statSlide = new SlideMedia(
                            new Dictionary<string, object>
                            {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", string.Format("Rent {0}, Food {1}", _rent, _food)},
                                { "Font", "Font2" }
                            },
                            _engine
                        );

                        // The playlist is named after the new day, for example "Day4".
                        var playlist = new MediaPlaylist(
                            new Dictionary<string, object>
                            {
                                { "Name", string.Format("Day{0}", _dayCount)}
                            },
                            _engine
                        );
                        playlist.Children.Add(daySlide);
                        playlist.Children.Add(statSlide);
                        var playerUpdate = new Dictionary<string, object>
                        {
                            {"Playlist", playlist }
                        };

                        // When the MediaPlayer reports PlaylistFinished, the Message handler
                        // restarts physics and the stopwatch from zero.
                        _engine.Disbatch(GetType().Name,
                            "MediaPlayer",
                            "PlaybackStart",
                            playerUpdate
                        );
                    }else
                    {
                        // This restart message sends no Rent or Food, so no charge is made for it;
                        // CashManager resets the balance because Day is 1.
                        _dayCount = 1;
                        _engine.Disbatch("DayManager",
                           "All",
                           "DayChange",
                           new Dictionary<string, object>
                           {
                                {"Day", _dayCount },
                                {"DayStr", _dayCount.ToString() }
                           }
                       );

                        // The restart playlist holds six 3-second slides, about 18 seconds in all,
                        // ending with the day 1 slide.
                        SlideMedia broke = new SlideMedia(
                           new Dictionary<string, object>
                           {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", "Your broke..."},
                                { "Font", "Font2" }
                           },
                            _engine
                        );

                        SlideMedia sorry = new SlideMedia(
                            new Dictionary<string, object>
                            {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", "I guess it's back to goat herding"},
                                { "Font", "Font2" }
                            },
                             _engine
                        );

                        SlideMedia art = new SlideMedia(
                            new Dictionary<string, object>
                            {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", "Art: Alex Morgan"},
                                { "Font", "Font2" }
                            },
                             _engine
                        );

                        SlideMedia engineering = new SlideMedia(
                            new Dictionary<string, object>
                            {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", "Engineering: Sam Carter"},
                                { "Font", "Font2" }
                            },
                             _engine
                        );

                        SlideMedia music = new SlideMedia(
                            new Dictionary<string, object>
                            {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", "Music: http://www.purple-planet.com"},
                                { "Font", "Font2" }
                            },
                             _engine
                        );

                        SlideMedia daySlide = new SlideMedia(
                            new Dictionary<string, object>
                            {
                                { "TextureName", "Black"},
                                { "Duration", "3"},
                                { "Text", "Day 1"},
                                { "Font", "Font2" }
                            },
                            _engine
                        );

                        // _dayCount was already set back to 1, so this playlist is named "Day1".
                        var playlist = new MediaPlaylist(
                            new Dictionary<string, object>
                            {
                                { "Name", string.Format("Day{0}", _dayCount)}
                            },
                            _engine
                        );
                        playlist.Children.Add(broke);
                        playlist.Children.Add(sorry);
                        playlist.Children.Add(art);
                        playlist.Children.Add(engineering);
                        playlist.Children.Add(music);
                        playlist.Children.Add(daySlide);
                        // The player is moved only on restart; on an ordinary day change they stay
                        // where the day ended.
                        SetPlayerPos();
                        var playerUpdate = new Dictionary<string, object>
                        {
                            {"Playlist", playlist }
                        };

                        _engine.Disbatch(GetType().Name,
                            "MediaPlayer",
                            "PlaybackStart",
                            playerUpdate
                        );
                    }
                }
                else
                {
                    // The value is truncated to whole seconds and announced only when it changes.
                    // With a 90-second day, 12.7 s elapsed announces 78 once.
                    var timeRemaining = _dayLength - (int)_dayTimer.Elapsed.TotalSeconds;
                    // Skipping unchanged values keeps the broadcast to at most one per second
                    // instead of one per frame.
                    if (timeRemaining != _lastAnnouncedTime)
                    {
                        _lastAnnouncedTime = timeRemaining;

                        //announce remaining time if not already announced
                        _engine.Disbatch("DayManager",
                            "All",
                            "TimeRemainingChange",
                            new Dictionary<string, object>
                                {
                                {"TimeRemaining", timeRemaining },
                                {"TimeRemainingStr", timeRemaining.ToString() }
                                }
                        );
                    }
                }
            }
        }

        /// <summary>
        /// The title checks below run before the base handler is called at the end.
        /// </summary>
        public override void Message(MessageArgs msgArgs)
        {
            // Physics stays paused until PlaylistFinished; the timer then starts counting the
            // first day.
            if(msgArgs?.Title == "StartGame")
            {
                // Pauses physics while the intro slides play.
                _world.PhysicsRunning = false;
                // Resetting the count here means a repeated StartGame also begins again at day 1.
                _dayCount = 1;

                SlideMedia dalvivan = new SlideMedia(
                    new Dictionary<string, object>
                    {
                        { "TextureName", "Textures\\DALVIVAN_Logo" },
                        { "Duration", "3" },
                    },
                    _engine
                );

                SlideMedia title = new SlideMedia(
                    new Dictionary<string, object>
                    {
                        { "TextureName", "Textures\\Title" },
                        { "Duration", "3" },
                    },
                    _engine
                );

                SlideMedia daySlide = new SlideMedia(
                    new Dictionary<string, object> 
                    {
                        { "TextureName", "Black"},
                        { "Duration", "3"},
                        { "Text", "Day 1"},
                        { "Font", "Font2" }
                    },
                    _engine
                );

                var playlist = new MediaPlaylist(
                    new Dictionary<string, object>
                    {
                        { "Name", "Day1"}
                    },
                    _engine
                );
                // The intro runs logo, title, then the day 1 slide, 3 seconds each.
                playlist.Children.Add(dalvivan);
                playlist.Children.Add(title);
                playlist.Children.Add(daySlide);
                // The day slide is added to both Children and Media.
                playlist.Media.Add(daySlide);

                var playerUpdate = new Dictionary<string, object> {
                    { "Playlist", playlist }
                };
                // Playback starts before the player is placed and before the day 1 broadcast.
                _engine.Disbatch("DayManager",
                    "MediaPlayer",
                    "PlaybackStart",
                    playerUpdate
                );

                // Placing the player here means the first day starts at one of the configured
                // points, with the camera already centred on it.
                SetPlayerPos();

                // Because Day is 1 and no Rent or Food is included, CashManager sets its balance
                // to its starting cash and broadcasts it, which updates _curCash.
                _engine.Disbatch("DayManager",
                    "All",
                    "DayChange",
                    new Dictionary<string, object>
                    {
                        {"Day", _dayCount },
                        {"DayStr", _dayCount.ToString() }
                    }
                );
            }
            else if(msgArgs?.Title == "PlaylistFinished")
            {
                // Every day-start playlist ends here, so this is where physics resumes and the day
                // timer runs again.
                _world.PhysicsRunning = true;
                _timerRunning = true;
                // Start resumes the stopwatch without clearing it. It counts from zero here
                // because each day end resets it, and StartGame comes before any time has been
                // counted.
                _dayTimer.Start();
            }
            else if (msgArgs?.Title == "StopingConversation")
            {
                // Resumes the day clock after a conversation. Calling Start on a stopwatch that is
                // already running has no effect.
                _dayTimer.Start();
            }
            else if(msgArgs?.Title == "StartingConversation")
            {
                // Freezes the day clock, so time spent in a conversation does not count towards
                // the day length.
                _dayTimer.Stop();
            }
            else if(msgArgs?.Title == "CashBalanceUpdate" &&
              msgArgs?.Args != null)
            {
                if (msgArgs.Args.ContainsKey("BalanceInt"))
                {
                    // The value is cast straight to int, so BalanceInt must be sent boxed as an
                    // int.
                    _curCash = (int)msgArgs.Args["BalanceInt"];
                }
            }

            // Runs after the day-specific handling above.
            base.Message(msgArgs);
        }

        /// <summary>
        /// Moves the player to a random start point and centres the camera on it. Example: at (450,
        /// 400) with a native size of 800x600, the camera goes to (50, 100).
        /// </summary>
        public void SetPlayerPos()
        {
            // Random.Next excludes its upper bound, so every index of the never-empty list can be
            // chosen.
            var startPos = _startingPoints[rnd.Next(0, _startingPoints.Count)];

            var player = _engine.Factory.FindGameObjectByName(PlayerObjName);
            // Throws if the player object or its physics body component is missing.
            var playersEntity = (IPhysicsBodyComponent)player.FindComponentByType<IPhysicsBodyComponent>().FirstOrDefault();
            // The body is moved through its physics component, so the physics world sees the new
            // position rather than only the drawn sprite.
            playersEntity.SetPosition(startPos);
            // The camera's top-left corner is placed half a native screen up and to the left of
            // the start point, so the player appears in the centre.
            _engine.Camera.Position = new Vector2(startPos.X - (_engine.NativeWidth / 2), startPos.Y - (_engine.NativeHeight / 2));
        }
    }
}
