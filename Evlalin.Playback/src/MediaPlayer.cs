using Evlalin.Main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Playback
{
    public enum PlayerStates
    {
        Playing,
        Paused,
        Stopped
    }
    public class MediaPlayer
        : GameObject
        , IMediaPlayer
    {
        #region Constants
        /// <summary>
        /// Only Playing draws media. Transitioning is never assigned in this file.
        /// </summary>
        protected enum PlayState
        {
            Playing,
            Transitioning
        }
        public const string ARG_NamePlayList = "Playlist";
        public const string ARG_NameStartMsg = "StartMsg";
        public const string ARG_NameEndBroadcastMsg = "EndBroadcastMessage";
        public const string ARG_PlaylistMsg = "PlaylistMsg:";

        //Start message, message to start a play list.
        //The playlist to play can be done in three ways. 
        //1. An IPlayList object can be passed in with the argument Playlist.
        //2. A name of an IPlaylist config can be passed in through ARG_MSG_ARG_Start_PlaylistConfig
        //3. The media player will search for it's existing IPlaylist object.
        public const string ARG_MSG_TITLE_Start = "PlaybackStart";
        public const string ARG_MSG_ARG_Start_Playlist = "Playlist";
        public const string ARG_MSG_ARG_Start_PlaylistConfig = "PlaylistConfig";
        #endregion

        #region Protected Properties
        /// <summary>
        /// Maps a trigger message to the config name of the playlist it starts.
        /// </summary>
        protected Dictionary<MessageArgs, string> _playlistChanges;
        protected bool _movieSkippable
        {
            get
            {
                if (_playList == null) return false;
                else return _playList.Skippable;
            }
        }
        #endregion

        #region Members
        protected IPlaylist _playList = null;
        protected IMedia _curMedia = null;
        protected int _mediaIndex = -1;

        protected PlayState _curPlayState = PlayState.Playing;
        protected PlayerStates _curPlayerState = PlayerStates.Stopped;

        protected MessageArgs _startMsgDesc = null;
        protected MessageArgs _endBroadcastMsg = null;
        public const string defaultEndMsgFrom = "MediaPlayer";
        public const string defaultEndMsgTo = "All";
        public const string defaultEndMsgTitle = "PlaylistFinished";

        protected bool _segmentSkippable = false;

        //Time keeping members
        protected TimeSpan _curTime = new TimeSpan();
        protected TimeSpan _playStartTime = new TimeSpan();
        protected TimeSpan _pauseStartTime = new TimeSpan();
        #endregion

        #region Constructors / Initialization
        public MediaPlayer(IEvlalinLayer layer) : base(layer) { }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);
            _playlistChanges = new Dictionary<MessageArgs, string>();
            if (args.ContainsKey(ARG_NamePlayList) && args[ARG_NamePlayList] is MediaPlaylist) _playList = args[ARG_NamePlayList] as MediaPlaylist;
            if (args.ContainsKey(ARG_NameStartMsg) && args[ARG_NameStartMsg] is MessageArgs) _startMsgDesc = args[ARG_NameStartMsg] as MessageArgs;
            if (args.ContainsKey(ARG_NameEndBroadcastMsg) && args[ARG_NameEndBroadcastMsg] is MessageArgs) _endBroadcastMsg = args[ARG_NameEndBroadcastMsg] as MessageArgs;
            //Get all the changeplaylist messages
            foreach (KeyValuePair<string, object> k in args)
            {
                if (k.Key.StartsWith(ARG_PlaylistMsg))
                {
                    // The key "PlaylistMsg:<config name>[:...]" yields the text between the prefix
                    // and the next colon as the config name.
                    string playlistConfigName = k.Key.Replace(ARG_PlaylistMsg, "").Split(':')[0];
                    var messageArgs = Configurable.InitObject<MessageArgs>(k.Value);
                    // Every PlaylistMsg entry must deserialize to MessageArgs, otherwise
                    // initialization fails.
                    if (messageArgs == null) throw new ArgumentException(String.Format("ChangingScaledBackgroundImage failed to load MessageValueDescription: {0}", k.Key));
                    else _playlistChanges.Add(messageArgs, playlistConfigName);
                }
            }
            //Enusre there is a message that is broadcasted at then end.
            if (_endBroadcastMsg == null) _endBroadcastMsg = new MessageArgs() { From = defaultEndMsgFrom, To = defaultEndMsgTo, Title = defaultEndMsgTitle, Args = null };
        }
        #endregion


        #region Update / Draw
        public override void Update(UpdateArgs updateArgs)
        {
            _curTime = updateArgs.GameTime.TotalGameTime;
            if (_curPlayerState == PlayerStates.Playing)
            {
                // The first Update after Play loads media index 0 and restarts the segment clock.
                if (_curMedia == null) LoadNextSegment();

                //If a media does not have a duration, we head to the next segment right away.
                if (_curMedia != null && (_curTime - _playStartTime).TotalMilliseconds > _curMedia.Duration) LoadNextSegment();
            }
        }

        public override void Draw(DrawArgs drawArgs)
        {
            if (_curPlayerState != PlayerStates.Stopped)
            {
                if (_curPlayState == PlayState.Playing)
                {
                    if (_curMedia == null) return;
                    _curMedia.Draw(drawArgs, _engine.ActualWidth, _engine.ActualHeight);
                }
            }
        }
        #endregion


        #region Helper Methods
        //Gets the next media
        protected IMedia LoadNextSegment()
        {
            // A null current media means a fresh start, set by Stop or by a playlist change while
            // paused, so playback restarts at index 0.
            if (_curMedia == null) _mediaIndex = 0;
            else _mediaIndex++;

            // Running past the last item, including an empty or missing playlist, stops playback
            // and sends the finished broadcast.
            if (_playList == null || _mediaIndex >= _playList.Media.Count)
            {
                Stop(true);
                return null;
            }
            else
            {
                _curMedia = _playList.Media[_mediaIndex];
                // Each segment is timed from the Update time of its load, not from the real end of
                // the previous one.
                _playStartTime = _curTime;
                return _playList.Media[_mediaIndex];
            }
        }
        #endregion


        #region Public Interface Methods
        public void Play(IPlaylist playlist = null)
        {
            // Play while already Playing is ignored, so a new playlist passed then is dropped.
            if (_curPlayerState == PlayerStates.Stopped)
            {
                if (playlist != null) _playList = playlist;
                _curPlayerState = PlayerStates.Playing;
                _playStartTime = _curTime;
            }
            else if (_curPlayerState == PlayerStates.Paused)
            {
                if (playlist != null)
                {
                    _playList = playlist;
                    _curMedia = null;
                }
                _curPlayerState = PlayerStates.Playing;
                // The pause length is added to the segment start so the time spent paused does not
                // count toward Duration. Paused from 10 s to 13 s, a start of 8 s becomes 11 s.
                TimeSpan pauseSplit = _curTime - _pauseStartTime;
                _playStartTime += pauseSplit;
            }
        }

        public override void Message(MessageArgs msgArgs)
        {
            // The start message is matched with AreEqual, as the playlist changes below are.
            if (_startMsgDesc != null)
            {
                if (_startMsgDesc.AreEqual(msgArgs)) Play();
            }
            //Check for the play list change message
            if (msgArgs.To == this.Name && msgArgs.Title == ARG_MSG_TITLE_Start && msgArgs.Args != null)
            {
                if (msgArgs.Args.ContainsKey(ARG_MSG_ARG_Start_Playlist))
                {
                    Play(msgArgs.Args[ARG_MSG_ARG_Start_Playlist] as IPlaylist);
                }
                else if (msgArgs.Args.ContainsKey(ARG_MSG_ARG_Start_PlaylistConfig))
                {
                    Play(_engine.GetObjectByConfigName(msgArgs.Args[ARG_MSG_ARG_Start_PlaylistConfig] as string) as IPlaylist);
                }
                else
                {
                    
                }
            }
            // Every matching trigger calls Play, and this only takes effect when the player is
            // Stopped or Paused.
            foreach (KeyValuePair<MessageArgs, string> k in _playlistChanges)
            {
                if (k.Key.AreEqual(msgArgs))
                {
                    var playlist = (IPlaylist)_engine.GetObjectByConfigName(k.Value);
                    Play(playlist);
                }
            }
        }

        public void Paused()
        {
            if (_curPlayerState == PlayerStates.Playing)
            {
                _curPlayerState = PlayerStates.Paused;
                _pauseStartTime = _curTime;
            }
        }

        public void Stop() { Stop(false); }
        /// <summary>
        /// A natural end sends the configured message unchanged. A manual stop sends it with a
        /// "NotFinished" key added.
        /// </summary>
        protected void Stop(bool finishedPlaying = false)
        {
            if (_curPlayerState != PlayerStates.Stopped)
            {
                _curPlayerState = PlayerStates.Stopped;
                if (finishedPlaying) _engine.Disbatch(_endBroadcastMsg);
                else
                {
                    // "NotFinished" goes into a copy of the configured Args, so later finished
                    // broadcasts stay as configured.
                    Dictionary<string, object> msgArgs = _endBroadcastMsg.Args;
                    if (msgArgs == null) msgArgs = new Dictionary<string, object>();
                    else msgArgs = new Dictionary<string, object>(msgArgs);
                    msgArgs["NotFinished"] = null;
                    _engine.Disbatch(_endBroadcastMsg.From, _endBroadcastMsg.To, _endBroadcastMsg.Title, msgArgs);
                }
                // Clearing the media makes the next Play start the playlist from the first item.
                _curMedia = null;
            }
        }

        public PlayerStates GetPlayerState()
        {
            return _curPlayerState;
        }

        /// <summary>
        /// Earlier durations, kept in milliseconds, are added as seconds to the seconds of the
        /// current segment, and the sum is truncated to whole seconds.
        /// </summary>
        public TimeSpan GetPosition()
        {
            double seconds = 0;
            for (int i = 0; i < _mediaIndex; i++)
            {
                seconds += _playList.Media[i].Duration / 1000;
            }
            seconds += (_curTime - _playStartTime).TotalSeconds;
            return new TimeSpan(0, 0, (int)seconds);
        }
        /// <summary>
        /// The sum is of Duration values, which are milliseconds, converted to seconds.
        /// </summary>
        public TimeSpan GetDuration()
        {
            double seconds = 0;
            foreach (var seg in _playList.Media)
            {
                seconds += seg.Duration / 1000;
            }
            return new TimeSpan(0, 0, (int)seconds);
        }
        public TimeSpan GetTimeLeft()
        {
            double seconds = 0;
            // The segments after the current one, then what is left of the current one.
            for (int i = _mediaIndex + 1; i < _playList.Media.Count; i++)
            {
                seconds += _playList.Media[i].Duration / 1000;
            }
            if (_curMedia != null) seconds += _curMedia.Duration / 1000 - (_curTime - _playStartTime).TotalSeconds;
            return new TimeSpan(0, 0, (int)seconds);
        }
        #endregion
    }
}
