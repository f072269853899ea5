/*
 * Engine-neutral contracts for audio: clips of float samples, sources that play, pause and seek
 * them and report volume levels and cue points, named sound channels that each hold one source,
 * and the factories that make clips and channels. Clip decoding is asynchronous through the custom
 * Task.
 */
using System;
using Imagine.Common.Tasks;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IAudioClip : IDisposable
    {
        /// <summary>
        /// Samples counts frames per channel, as the WAV factory in Program passes frames to
        /// AudioClip.Create.
        /// </summary>
        float[] GetData();
        int Samples { get; }
        int Channels { get; }
        int Frequency { get; }
        float Length { get; }
        bool IsReadyToPlay { get; }
        string Name { get; set; }
        void SetData(float[] data, int offsetSamples);
    }

    /// <summary>
    /// The game's decoder of audio bytes, handed in.
    /// </summary>
    public interface IAudioClipFactory
    {
        /// <summary>
        /// The implementation in Program ignores compressionType and returns an already-completed
        /// task.
        /// </summary>
        Task<IAudioClip> Create(byte[] bytes, string compressionType);
    }

    public interface IAudioSource : IDisposable
    {
        event EventHandler<AudioSampledEventArgs> VolumeLevelUpdated;
        /// <summary>
        /// Uses its own delegate instead of EventHandler&lt;T&gt;, though with the same
        /// sender-and-arguments shape.
        /// </summary>
        event CuePointReachedEventHandler CuePointReached;
        void LoopSound(IAudioClip clip);
        void PlayOneShot(IAudioClip clip);
        void Play();
        bool IsPlaying { get; }
        bool IsPaused { get; }
        void Stop();
        void Pause();
        void Resume();
        float Time { get; set; }
        float TotalTime { get; }
        float Volume { get; set; }
        void SetPitch(double pitch);
        bool Loop { get; set; }
        bool HasBeenPlayed { get; }
        bool Mute { get; set; }
        void GetOutputData(float[] samples, int channel);
        void GetSpectrumData(float[] samples, int channel, FFTWindow window);
        /// <summary>
        /// Lets outside code raise CuePointReached on this source.
        /// </summary>
        void RaiseCuePointsReached(object sender, CuePointReachedEventArgs args);
        IAudioClip Clip { get; set; }
        /// <summary>
        /// Program sets this to true before subscribing to VolumeLevelUpdated and starting the
        /// sound.
        /// </summary>
        bool IsVolumeEventSubscribed { get; set; }
    }

    public class AudioSampledEventArgs : EventArgs
    {
        public AudioSampledEventArgs(float level)
        {
            Level = level;
        }

        /// <summary>
        /// Fixed at construction; Program keeps only the last value it receives.
        /// </summary>
        public float Level { get; private set; }
    }

    public delegate void CuePointReachedEventHandler(object sender, CuePointReachedEventArgs args);

    public class CuePointReachedEventArgs : EventArgs
    {
    }

    public interface ISoundChannel : IDisposable
    {
        /// <summary>
        /// A channel exposes one source; Program takes it from a channel named "Voice".
        /// </summary>
        IAudioSource AudioSource { get; }
    }

    public interface ISoundChannelFactory
    {
        ISoundChannel Create(string name);
    }

    /// <summary>
    /// The game's layer names, handed in.
    /// </summary>
    public interface ILayerMask
    {
        int NameToLayer(string layerName);
    }
}
