/*
 * Wraps a Java movie player object, reached through Unity's Android JNI bridge, and drives it from
 * a per-frame state machine. The constructor creates the Java object, hands it the current
 * activity and starts loading the url. Update then polls the native status until it is ready,
 * creates a texture on the GameObject's mesh renderer, plays a few muted frames to capture a first
 * frame, and pauses in ReadyToPlay. Play only sets a flag, which a later Update turns into the
 * native Play call. _moviePluginState is shared by Update and the public Pause, Resume and
 * ResizeTexture, each of which can move the machine from outside.
 */
using System;
using Imagine.Common.Extensions;
using Imagine.Common.Unity;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityAndroidMoviePlugin : ComponentBase, IMoviePlugin
    {
        /// <summary>
        /// GetMoviePluginStatus casts the native status integer straight to this enum, so the order
        /// of the members decides which state each native code maps to. Update compares native
        /// results only against Ready, End and Error; the states after Error are only ever set from
        /// C#.
        /// </summary>
        public enum MoviePluginState
        {
            NotReady,
            Ready,

            End,
            Playing,
            Paused,
            Stopped,

            Error,
            StartFirstFrame,
            CaptureFirstFrame,
            PauseAndWaitForPlay,
            ReadyToPlay,
            ForceCaptureFirstFrame
        }

        private readonly ILogger _logger;
        private readonly AndroidJavaObject _moviePlugin;
        /// <summary>
        /// Zero until InitializeVideo stores the native id of the created texture; ResizeTexture
        /// calls SetWindowSize only once this is non-zero.
        /// </summary>
        private int _textureId;

        private bool _initialized;
        /// <summary>
        /// Width and height both zero means no size has been chosen yet, so the first ResizeTexture
        /// call adopts its arguments.
        /// </summary>
        private int _desiredWidth;
        private int _desiredHeight;
        /// <summary>
        /// Makes End raise MovieFinished once per playback; it is cleared again when ReadyToPlay
        /// starts playing.
        /// </summary>
        private bool _finishedFired;
        private bool _error;
        private MoviePluginState _moviePluginState;
        /// <summary>
        /// Set only when OnApplicationPause interrupted a playing movie, so that resuming the app
        /// restarts only that movie.
        /// </summary>
        private bool _requiresResume;
        /// <summary>
        /// Counts the frames pushed to the texture during first-frame capture.
        /// </summary>
        private int _count;
        private bool _playRequested;
        /// <summary>
        /// Last non-zero volume, restored after the muted first-frame capture.
        /// </summary>
        private float _volume = 1.0f;

        public event EventHandler<MovieInitializedEventArgs> MovieInitialized;

        public event EventHandler MoviePlayRequested;

        public event EventHandler MovieFinished;

        /// <summary>
        /// Loading only starts here. Readiness is detected later, when Update polls GetStatus, so
        /// the state begins as NotReady.
        /// </summary>
        public UnityAndroidMoviePlugin(GameObjectBase gameObject, string url, ILogger logger) : base(gameObject)
        {
            _logger = logger;
            _moviePlugin = new AndroidJavaObject("com.EasyMovieTexture.EasyMovieTexture");
            var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            _moviePlugin.Call<int>("InitNative", _moviePlugin);
            _moviePlugin.Call("SetUnityActivity", activity);
            _moviePlugin.Call("InitJniManager");
            _moviePlugin.Call("NDK_SetFileName", url);
            _logger.Debug("Loading video at: " + url);
            _moviePlugin.Call<bool>("Load");

            _moviePluginState = MoviePluginState.NotReady;
        }

        public int Height
        {
            get 
            {
                return _moviePlugin.Call<int>("GetVideoHeight");
            }
        }

        public int Width
        {
            get
            {
                return _moviePlugin.Call<int>("GetVideoWidth");
            }
        }

        public bool IsPlaying
        {
            get
            {
                // True as soon as Play is called, even though native playback starts only on a
                // later Update in ReadyToPlay.
                return _playRequested || (_moviePluginState == MoviePluginState.Playing);
            }
        }

        public bool IsReadyToPlay
        {
            get
            {
                return _moviePluginState == MoviePluginState.ReadyToPlay;
            }
        }

        public float Duration
        {
            get
            {

                // The native value is divided by 1000, so 90500 gives 90.5.
                int duration = _moviePlugin.Call<int>("GetDuration");
                return duration/1000.0f;
            }
        }

        /// <summary>
        /// Returns the native status. An Error status is also latched into _moviePluginState, and
        /// Update's Error case never changes that state.
        /// </summary>
        private MoviePluginState GetMoviePluginStatus()
        {
            var status = (MoviePluginState) _moviePlugin.Call<int>("GetStatus");
            if (status == MoviePluginState.Error)
            {
                // once we have an error, don't try to recover
                _moviePluginState = MoviePluginState.Error;
            }
            return status;
        }

        public void Rewind()
        {
            _moviePlugin.Call("SetSeekPosition", 0);
        }

        /// <summary>
        /// Zero is passed to the player but not stored. For example, SetVolume(0.5) stores 0.5; a
        /// later SetVolume(0) during capture mutes the player while _volume stays 0.5 for
        /// PauseAndWaitForPlay to restore.
        /// </summary>
        public void SetVolume(float volume)
        {
            if (volume != 0)
            {
                _volume = volume;
            }
            _moviePlugin.Call("SetVolume", volume);
        }

        public void Pause()
        {
            _moviePlugin.Call("Pause");
            _moviePluginState = MoviePluginState.Paused;
        }

        public void Resume()
        {
            // Sets Playing so that Update resumes polling for new frames and for the end of the
            // movie.
            _moviePlugin.Call("RePlay");
            _moviePluginState = MoviePluginState.Playing;
        }

        public void Play()
        {
            // The flag stays set until Update reaches ReadyToPlay, so calling Play during loading
            // or capture starts playback once capture is done.
            _playRequested = true;
        }

        /// <summary>
        /// A new size is taken only when none has been set yet or when force is true, and taking
        /// one restarts first-frame capture. InitializeVideo passes the video size with force
        /// false, so a size requested earlier, e.g. 640x360, wins and is what MovieInitialized
        /// reports.
        /// </summary>
        public void ResizeTexture(int width, int height, bool force)
        {
            if ((_desiredHeight==0 && _desiredWidth==0) || force)
            {
               _desiredWidth = width;
               _desiredHeight = height;
                _moviePluginState = MoviePluginState.StartFirstFrame;
            }

            if (_textureId != 0)
            {
                _moviePlugin.Call("SetWindowSize");
            }
        }

        /// <summary>
        /// Builds an RGBA32 texture without mipmaps at the video's reported size and assigns it to
        /// the material of the GameObject's IMeshRenderer. It is virtual, so subclasses can supply
        /// a different texture.
        /// </summary>
        protected virtual ITexture2D CreateMovieTexture()
        {
            var meshRenderer = GameObject.Component<IMeshRenderer>();

            var movieTexture = new UnityTexture2D(Width, Height, TextureFormat.RGBA32, false)
                {
                    WrapMode = TextureWrapMode.Clamp,
                    FilterMode = FilterMode.Bilinear
                };
            meshRenderer.Material.MainTexture = movieTexture;
            return movieTexture;
        }

        /// <summary>
        /// Only a movie in the Playing state is paused here; a movie paused by the caller is left
        /// paused when the app comes back.
        /// </summary>
        public override void OnApplicationPause(bool pause)
        {
            if (pause && _moviePluginState == MoviePluginState.Playing)
            {
                Pause();
                _requiresResume = true;
            }
            else if (!pause && _requiresResume)
            {
                Resume();
                _requiresResume = false;
            }
        }

        /// <summary>
        /// Advances the state machine one step per frame: NotReady, Ready, StartFirstFrame,
        /// CaptureFirstFrame, PauseAndWaitForPlay, ReadyToPlay, then Playing and End, which loops
        /// back to ReadyToPlay.
        /// </summary>
        protected override void Update()
        {
            switch (_moviePluginState)
            {
                case MoviePluginState.NotReady:
                    {
                        if (GetMoviePluginStatus() == MoviePluginState.Ready)
                        {
                            _moviePluginState = MoviePluginState.Ready;
                        }

                    }
                    break;

                case MoviePluginState.Ready:
                    {
                        if (!_initialized)
                        {
                            // The texture is created before capture starts, so the captured frames
                            // have a target.
                            InitializeVideo();
                            _moviePluginState = MoviePluginState.StartFirstFrame;
                        }
                    }
                    break;
 
                case MoviePluginState.StartFirstFrame:
                    {
                        SetVolume(0);
                        _count = 0;
                        // Starts muted at position 0 so frames can be decoded for a thumbnail
                        // without audible sound.
                        _moviePlugin.Call("Play", 0);
                        _moviePluginState = MoviePluginState.CaptureFirstFrame;
                    }
                    break;

                case MoviePluginState.CaptureFirstFrame:
                    {
                        // Pushes frames on three Updates (count 0, 1 and 2) and moves on during
                        // the fourth.
                        if (_count < 3)
                        {
                            _moviePlugin.Call("UpdateVideoTexture");
                            _count++;
                        }
                        else
                        {
                            _moviePluginState = MoviePluginState.PauseAndWaitForPlay;
                        }
                    }
                    break;

                // do last finishing work for first frame (only get a few frames) to be able to show thumbnail
                case MoviePluginState.PauseAndWaitForPlay:
                    {
                        Pause();
                        SetVolume(_volume);
                        _moviePluginState = MoviePluginState.ReadyToPlay;
                    }
                    break;

                case MoviePluginState.ReadyToPlay:
                    {
                        if (_playRequested)
                        {
                            // Always starts from position 0, including after End, which returns
                            // here without rewinding.
                            _moviePlugin.Call("Play", 0);
                            MoviePlayRequested.RaiseEvent(this, EventArgs.Empty);
                         
                            _finishedFired = false;
                            _playRequested = false;
                            _moviePluginState = MoviePluginState.Playing;
                        }
                    }
                    break;

                case MoviePluginState.Playing:
                    {
                        // If Playing is reached before initialization, a texture is created first
                        // and frames are read from the next Update onward.
                        if (_initialized)
                        {
                            if (GetMoviePluginStatus() == MoviePluginState.End)
                            {
                                _moviePluginState = MoviePluginState.End;
                            }
                            else if (_moviePlugin.Call<bool>("IsUpdateFrame"))
                            {
                                _moviePlugin.Call("UpdateVideoTexture");
                            }
                        }
                        else
                        {
                            InitializeVideo();
                        }
                    }
                    break;
 
                // MovieFinished is raised once, and the state goes back to ReadyToPlay without any
                // native call, so the last frame stays on the texture.
                case MoviePluginState.End:
                    {
                        if (!_finishedFired)
                        {
                            MovieFinished.RaiseEvent(this, EventArgs.Empty);
                            // keep video on last image
                            _finishedFired = true;
                            _moviePluginState = MoviePluginState.ReadyToPlay;
                        }
                    }
                    break;
 
                case MoviePluginState.Error:
                    {
                        // _error limits the logging of the native error codes to the first Update
                        // spent in Error.
                        if (!_error)
                        {
                            _error = true;
                            _logger.Debug("Critical error encountered playing back video");
                            int error = _moviePlugin.Call<int>("GetError");
                            int subError = _moviePlugin.Call<int>("GetErrorExtra");
                            _logger.DebugFormat("Error: {0} SubError: {1}", error, subError);
                        }
                    }
                    break;
                case MoviePluginState.Paused:
                    {
                        // do nothing, we should not get into Update when paused
                    }
                    break;
                case MoviePluginState.Stopped:
                    break;
            }
        }

        /// <summary>
        /// The texture must exist before its id is sent to the player, and the id must be stored
        /// before ResizeTexture so that SetWindowSize runs. _initialized is set last, after
        /// MovieInitialized has carried the texture and the chosen size.
        /// </summary>
        private void InitializeVideo()
        {
   
            var movieTexture = CreateMovieTexture();
            _textureId = movieTexture.GetNativeTextureId();
            _moviePlugin.Call("SetUnityTexture", _textureId);
            ResizeTexture(Width, Height, false);
            MovieInitialized.RaiseEvent(this, new MovieInitializedEventArgs(movieTexture, _desiredWidth, _desiredHeight));
            _initialized = true;
        }

        public override void Dispose()
        {
            // The media is unloaded before the Java object is destroyed.
            _moviePlugin.Call("UnLoad");
            _moviePlugin.Call("Destroy");
        }
    }
}
