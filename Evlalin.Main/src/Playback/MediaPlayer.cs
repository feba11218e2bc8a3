using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Main.Playback
{
	/// <summary>
	/// Overall media player that manages movies and transitions, runs in background when not in use
	/// </summary>
	public class MediaPlayer : GameObject, IMediaPlayer
	{
		protected enum PlayState { Playing, Transitioning };

		/// <summary>
		/// Maps a trigger message to the config name of the playlist to start when that message
		/// arrives.
		/// </summary>
		protected Dictionary<MessageArgs, string> _playlistChanges;

		public const string ARG_NamePlayList = "Playlist";
		public const string ARG_NameStartMsg = "StartMsg";
		public const string ARG_NameEndBroadcastMsg = "EndBroadcastMessage";
		public const string ARG_PlaylistMsg = "PlaylistMsg:";
		public const string ARG_MSG_TITLE_Start = "PlaybackStart";
		public const string ARG_MSG_ARG_Start_Playlist = "Playlist";
		public const string ARG_MSG_ARG_Start_PlaylistConfig = "PlaylistConfig";
		public const string defaultEndMsgFrom = "MediaPlayer";
		public const string defaultEndMsgTo = "All";
		public const string defaultEndMsgTitle = "PlaylistFinished";


		/// <summary>
		/// Is false when no playlist is set.
		/// </summary>
		protected bool _movieSkippable
		{
			get
			{
				if (_playList == null)
					return false;
				else
					return _playList.Skippable;
			}
		}

		/// <summary>
		/// Time since the current segment started; stands still at the pause while paused.
		/// </summary>
		protected TimeSpan _segmentElapsed
		{
			get { return (_curPlayerState == PlayerStates.Paused ? _pauseStartTime : _curTime) - _playStartTime; }
		}

		protected IPlaylist _playList = null;
		protected IMedia _curMedia = null;
		/// <summary>
		/// -1 means no segment has been loaded yet.
		/// </summary>
		protected int _mediaIndex = -1;
		protected PlayState _curPlayState = PlayState.Playing;
		protected PlayerStates _curPlayerState = PlayerStates.Stopped;
		protected MessageArgs _startMsgDesc = null;
		protected MessageArgs _endBroadcastMsg = null;
		protected bool _segmentSkippable = false;

		// Timing
		protected TimeSpan _curTime = new TimeSpan(0);
		protected TimeSpan _playStartTime = new TimeSpan(0);
		protected TimeSpan _pauseStartTime = new TimeSpan(0);

		public MediaPlayer(IEvlalinLayer layer) : base(layer)
		{
		}

		#region Initialization
		public override void Initialize(Dictionary<string, object> args)
		{
			base.Initialize(args);

			_playlistChanges = new Dictionary<MessageArgs, string>();

			// Grab the Playlists
			if(args.ContainsKey(ARG_NamePlayList) && args[ARG_NamePlayList] is MediaPlaylist) _playList = args[ARG_NamePlayList] as MediaPlaylist;
			if (args.ContainsKey(ARG_NameStartMsg) && args[ARG_NameStartMsg] is MessageArgs) _startMsgDesc = args[ARG_NameStartMsg] as MessageArgs;
			if (args.ContainsKey(ARG_NameEndBroadcastMsg) && args[ARG_NameEndBroadcastMsg] is MessageArgs) _endBroadcastMsg = args[ARG_NameEndBroadcastMsg] as MessageArgs;

			foreach (var k in args)
			{
				if (k.Key.StartsWith(ARG_PlaylistMsg))
				{
					// Key "PlaylistMsg:intro:1" gives playlist name intro. Keys whose trigger
					// messages are equal throw on Add.
					var name = k.Key.Replace(ARG_PlaylistMsg, "").Split(':')[0];
					var msgVal = Configurable.InitObject<MessageArgs>(k.Value);
					if (msgVal == null) throw new ArgumentException(string.Format("ChangingScaledBackgroundImage failed to load MessageValueDescription: {0}", k.Key));
					_playlistChanges.Add(msgVal, name);
				}
			}

			// Without a configured end message, a default one from MediaPlayer to All titled
			// PlaylistFinished is used.
			if (_endBroadcastMsg == null)
				_endBroadcastMsg = new MessageArgs
				{
					From = defaultEndMsgFrom,
					To = defaultEndMsgTo,
					Title = defaultEndMsgTitle,
					Args = null
				};
		}
		#endregion

		/// <summary>
		/// While playing, each segment runs until its Duration, compared in milliseconds, has
		/// passed since it started.
		/// </summary>
		public override void Update(UpdateArgs updateArgs)
		{
			_curTime = updateArgs.GameTime.TotalGameTime;

			if(_curPlayerState == PlayerStates.Playing)
			{
				if (_curMedia == null) LoadNextSegment();
				// if we've exceeded current item duration, move to the next one
				if (_curMedia != null && (_curTime - _playStartTime).TotalMilliseconds > _curMedia.Duration) LoadNextSegment();
			}
		}

		public override void Draw(DrawArgs drawArgs)
		{
			if (_curPlayerState != PlayerStates.Stopped)
			{
				// Draw current frame
				if (_curPlayState == PlayState.Playing)
				{
					if (_curMedia == null) return;
					_curMedia.Draw(drawArgs, _engine.ActualWidth, _engine.ActualHeight);
				}
			}
		}
		
		/// <summary>
		/// Starts at index 0 when no media is loaded, otherwise moves one on. Past the last segment,
		/// or without a playlist, the player stops and broadcasts the end message.
		/// </summary>
		protected IMedia LoadNextSegment()
		{
			if (_curMedia == null)
				_mediaIndex = 0;
			else
				_mediaIndex++;

			if(_playList == null || _mediaIndex >= _playList.Media.Count)
			{
				// Finished playing the playlist
				Stop(true);
				return null;
			}
			else
			{
				_curMedia = _playList.Media[_mediaIndex];
				_playStartTime = _curTime;
				return _playList.Media[_mediaIndex];
			}
		}

		/// <summary>
		/// Starts from Stopped, or resumes from Paused. Calls made while already Playing are
		/// ignored, including any new playlist.
		/// </summary>
		public void Play(IPlaylist playlist = null)
		{
			// Where we're stopped, start again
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
					// Clearing the media makes the next Update start at the first segment of the
					// new playlist.
					_curMedia = null;
				}

				// If paused, resume
				_curPlayerState = PlayerStates.Playing;
					
				var pauseDuration = _curTime - _pauseStartTime;
				// Paused at 10 s and resumed at 14 s, a start time of 5 s becomes 9 s, so the
				// elapsed time stays at 5 s.
				_playStartTime = _playStartTime + pauseDuration;
			}
		}

		/// <summary>
		/// Play can be triggered here by the start message, by a PlaybackStart addressed to this
		/// object, or by a playlist trigger.
		/// </summary>
		public override void Message(MessageArgs msgArgs)
		{
			if (_startMsgDesc != null)
			{
				if (_startMsgDesc.AreEqual(msgArgs)) Play();
			}

			if (msgArgs.To == Name && msgArgs.Title == ARG_MSG_TITLE_Start && msgArgs.Args != null)
			{
				if (msgArgs.Args.ContainsKey(ARG_MSG_ARG_Start_Playlist))
				{
					Play(msgArgs.Args[ARG_MSG_ARG_Start_Playlist] as IPlaylist);
				}
				else if (msgArgs.Args.ContainsKey(ARG_MSG_ARG_Start_PlaylistConfig))
				{
					Play(_engine.GetObjectByConfigName(msgArgs.Args[ARG_MSG_ARG_Start_PlaylistConfig] as string) as IPlaylist);
				}
			}

			foreach (var k in _playlistChanges)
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
		
		public void Stop()
		{
			Stop(false);
		}

		/// <summary>
		/// Acts only when not already stopped, so the end message goes out once per stop. A manual
		/// stop sends a copy of the end message's Args with a "NotFinished" arg added, leaving the
		/// configured Args as they were.
		/// </summary>
		protected void Stop(bool finishedPlaying = false)
		{
			if (_curPlayerState != PlayerStates.Stopped)
			{
				_curPlayerState = PlayerStates.Stopped;

				if (finishedPlaying)
					_engine.Disbatch(_endBroadcastMsg);
				else
				{
					var args = _endBroadcastMsg.Args != null ? new Dictionary<string, object>(_endBroadcastMsg.Args) : new Dictionary<string, object>();
					args["NotFinished"] = null;
					_engine.Disbatch(_endBroadcastMsg.From, _endBroadcastMsg.To, _endBroadcastMsg.Title, args);
				}

				_curMedia = null;
			}
		}

		public PlayerStates GetPlayerState()
		{
			return _curPlayerState;
		}

		/// <summary>
		/// Sums the durations of segments already done (kept in milliseconds), adds the elapsed
		/// seconds of the current one (held at the pause while paused) and truncates. Segments of
		/// 30 and 20 s with 4.7 s elapsed give 54 s.
		/// </summary>
		public TimeSpan GetPosition()
		{
			double pos = 0;

			// Add up all full segments
			for(int i = 0;i < _mediaIndex;i++)
			{
				pos += _playList.Media[i].Duration / 1000;
			}

			// Then add current position, which stands still while paused
			pos += _segmentElapsed.TotalSeconds;

			return new TimeSpan(0,0,(int)pos);
		}

		/// <summary>
		/// Truncated to whole seconds, so durations of 30.5 and 20.8 s give 51 s.
		/// </summary>
		public TimeSpan GetDuration()
		{
			// Add together all the current segments
			double dur = 0;

			foreach (var m in _playList.Media) dur += m.Duration / 1000;

			return new TimeSpan(0, 0, (int)dur);
		}

		public TimeSpan GetTimeLeft()
		{
			double left = 0;

			// Add all remaing segments
			for(int i = _mediaIndex+1; i < _playList.Media.Count;i++)
			{
				left += _playList.Media[i].Duration / 1000;
			}

			// Then add what is left of the current one, which stands still while paused
			if (_curMedia != null)
				left += _curMedia.Duration / 1000 - _segmentElapsed.TotalSeconds;

			return new TimeSpan(0, 0, (int)left);
		}
	}
}
