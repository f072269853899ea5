// Stand-in for the Unity engine's audio (AudioClip, AudioSource): the engine is not rebuilt here.
// A clip holds its interleaved samples; a source plays nothing aloud, but its output is the clip's
// samples from its current time.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] _data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return (float)samples / frequency; }
        }

        public bool isReadyToPlay
        {
            get { return _data != null; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                _data = new float[lengthSamples * channels]
            };
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            var offset = offsetSamples * channels;
            Array.Copy(_data, offset, data, 0, Math.Min(data.Length, _data.Length - offset));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            var offset = offsetSamples * channels;
            Array.Copy(data, 0, _data, offset, Math.Min(data.Length, _data.Length - offset));
            return true;
        }

        internal float Sample(int index, int channel)
        {
            return index < samples ? _data[index * channels + channel] : 0f;
        }
    }

    public sealed class AudioSource : Component
    {
        public AudioClip clip;
        public float time;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public float spatialBlend = 1f;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            isPlaying = oneShot != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        /// <summary>
        /// The clip's samples of that channel from the current time; silence where none play.
        /// </summary>
        public void GetOutputData(float[] samples, int channel)
        {
            var start = clip == null ? 0 : (int)(time * clip.frequency);
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = isPlaying && clip != null ? clip.Sample(start + i, channel) : 0f;
            }
        }

        /// <summary>
        /// The magnitudes of a plain Fourier transform of twice as many output samples; the
        /// stand-in knows only the rectangular window.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            var output = new float[samples.Length * 2];
            GetOutputData(output, channel);
            for (int k = 0; k < samples.Length; k++)
            {
                double real = 0, imaginary = 0;
                for (int n = 0; n < output.Length; n++)
                {
                    var angle = 2 * Math.PI * k * n / output.Length;
                    real += output[n] * Math.Cos(angle);
                    imaginary -= output[n] * Math.Sin(angle);
                }
                samples[k] = (float)(Math.Sqrt(real * real + imaginary * imaginary) / output.Length);
            }
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear
    }

    public enum FFTWindow
    {
        Rectangular
    }
}
