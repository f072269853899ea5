/*
 * Adapts a Unity AudioSource on a given GameObject to IAudioSource, adding pause bookkeeping and a
 * per-frame RMS level. The constructor reuses or adds the AudioSource and sets it to 2D with
 * linear rolloff. Update computes the RMS only while playing and enabled, but raises
 * VolumeLevelUpdated on every frame. Pause stores the playback time in _pauseTime, which IsPaused
 * and Resume read and Play and Stop clear.
 */
using Imagine.Interface.Primitives;
using UnityEngine;
using System;
using Imagine.Common.Extensions;

namespace Uniject.Impl
{
    public class UnityAudioSource : ComponentBase, IAudioSource
    {
        /// <summary>
        /// Number of output samples used for each RMS computation.
        /// </summary>
        private const int SAMPLECOUNT = 1024;

        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check while no
        /// one has subscribed.
        /// </summary>
        public event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated =
            delegate { };

        public event CuePointReachedEventHandler CuePointReached = delegate { };

        private readonly AudioSource _source;
        private bool _playStarted;

        private float _pauseTime;
        private float _rmsValue;
        private readonly float[] _samples;
        private UnityAudioClip _unityAudioClip;

        public UnityAudioSource(GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {
            _source = gameObject.GetComponent<AudioSource>();

            if (_source == null){
                _source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            }

            // Zero makes the source fully 2D, so its position does not affect what is heard.
            _source.spatialBlend = 0;

            _source.rolloffMode = AudioRolloffMode.Linear;
            _samples = new float[SAMPLECOUNT];
        }

        /// <summary>
        /// Takes the root mean square of the latest 1024 output samples of channel 0. If every
        /// sample is 0.5, the sum is 256, the mean 0.25 and the RMS 0.5.
        /// </summary>
        private void AnalyzeSound()
        {
            _source.GetOutputData(_samples, 0);

            float sum = 0;
            for (int i = 0; i < SAMPLECOUNT; i++)
            {
                sum += Mathf.Pow(_samples[i], 2);
            }

            _rmsValue = Mathf.Sqrt(sum / SAMPLECOUNT);
        }

        protected override void Update()
        {
            //Only analyze sound if audio source is playing and someone is listening to our events
            if (IsPlaying && IsVolumeEventSubscribed) { AnalyzeSound(); }

            // Raised on every frame; when no analysis ran, the event carries the last computed
            // value.
            VolumeLevelUpdated.RaiseEvent(this, new AudioSampledEventArgs(_rmsValue));
            base.Update();
        }

        #region IAudioSource Members

        public void LoopSound(IAudioClip clip)
        {
            _source.loop = true;
            // Assigning through Clip keeps the Unity clip and its wrapper in step.
            Clip = clip;
            _pauseTime = 0;
            _source.Play();
        }

        public void PlayOneShot(IAudioClip clip)
        {
            _source.PlayOneShot(((UnityAudioClip)clip).InternalUnityObject);
        }

        public void Play()
        {
            Play(false);
        }

        private void Play(bool overrideStartTime)
        {
            if (!overrideStartTime)
            {
                // A fresh Play starts from 0 and drops a pause; Resume keeps the current time.
                _source.time = 0;
                _pauseTime = 0;
            }
            // Marks that Play ran, for HasBeenPlayed.
            _playStarted = true;
            _source.Play();
        }
 
        public bool IsPlaying
        {
            get { return _source != null && _source.isPlaying; }
        }

        public bool IsPaused
        {
            // Pause records the current time, so pausing exactly at 0 is not reported as paused.
            get { return _pauseTime > 0; }
        }

        public void Stop()
        {
            if (_source != null)
            {
                _source.Stop();
            }
            _pauseTime = 0;
        }

        public void Pause()
        {
            _source.Pause();
            _pauseTime = _source.time;
        }

        public void Resume()
        {
            // Playback restarts without resetting the time. Only afterward is the stored pause
            // time applied and cleared.
            Play(true);
            if (IsPaused)
            {
                _source.time = _pauseTime;
                _pauseTime = 0;
            }
        }
        
        public float Time
        {
            get { return _source != null ? _source.time : 0; }
            set
            {
                if (_source != null)
                {
                     // The value is clamped to just under the clip length: with TotalTime 10, 12
                     // becomes 9.999 and -1 becomes 0.
                     _source.time = Math.Min(Math.Max(0, value), TotalTime-0.001f);
                }
            }
        }

        public float TotalTime
        {
            //can't return the source.clip.length as - if loop is true - indefinite noise is heard when clip goes past end of file

            get { return _source != null && Clip != null ? Clip.Length : 0; }
        }

        public float Volume
        {
            get
            {
                return _source.volume;
            }
            set
            {
                _source.volume = value;
            }
        }

        public void SetPitch(double pitch)
        {
            _source.pitch = (float) pitch;
        }

        public bool Loop
        {
            get { return _source != null && _source.loop; }
            set
            {
                if (_source != null)
                {
                    _source.loop = value;
                }
            }
        }

        public bool HasBeenPlayed
        {
            get
            {
                // _playStarted is only ever set, so after the first Play this is true whenever the
                // source is not playing, including while paused.
                var result = false;
                if (_source != null)
                {
                    result = !_source.isPlaying && _playStarted;
                }

                return result;
            }
        }

        public bool Mute
        {
            get
            {
                return _source.mute;
            }
            set
            {
                _source.mute = value;
            }
        }

        public void GetOutputData(float[] samples, int channel)
        {
            _source.GetOutputData(samples, channel);
        }

        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            _source.GetSpectrumData(samples, channel, window);
        }

        public void RaiseCuePointsReached(object sender, CuePointReachedEventArgs args)
        {
            CuePointReached.Invoke(sender, args);
        }

        public IAudioClip Clip
        {
            get
            {
                return _source == null ? null : _unityAudioClip;
            }
            set
            {
                // A non-null value must be a UnityAudioClip, since it is cast to one.
                if (value != null)
                {
                    _source.clip = ((UnityAudioClip) value).InternalUnityObject;
                    _unityAudioClip = (UnityAudioClip)value;
                }
                else
                {
                    _source.clip = null;
                    _unityAudioClip = null;
                }
            }
        }

        /// <summary>
        /// Must be set by the caller to enable RMS analysis; subscribing to VolumeLevelUpdated
        /// alone does not turn it on.
        /// </summary>
        public bool IsVolumeEventSubscribed
        {
            get; set;
        }
        
        public override void Dispose()
        {
            // Drops all cue point handlers before the base Dispose runs.
            CuePointReached = null;
            base.Dispose();
        }
        #endregion
    }
}
