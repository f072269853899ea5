/*
 * Wraps a Unity AudioClip for IAudioClip. Most members tolerate a null clip and return -1, null or
 * false instead. Dispose destroys the clip only when it is not asset-based.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityAudioClip : IDisposable, IAudioClip
    {
        private readonly AudioClip _audioClip;
        /// <summary>
        /// When true, Dispose leaves the clip alive.
        /// </summary>
        private readonly bool _assetBasedAudioClip;

        public UnityAudioClip(AudioClip audioClip, bool assetBasedAudioClip = false)
        {
            _audioClip = audioClip;
            _assetBasedAudioClip = assetBasedAudioClip;
        }

        public AudioClip InternalUnityObject
        {
            get
            {
                return _audioClip;
            }
        }

        public float[] GetData()
        {
            if(_audioClip != null)
            {
                // Samples are interleaved across channels, so a 44100-sample stereo clip fills
                // 88200 floats, read from offset 0.
                float[] array = new float[_audioClip.samples * _audioClip.channels];
                _audioClip.GetData(array, 0);
                return array;
            }
            else
            {
                return null;
            }
        }

        public int Samples
        {
            get { return _audioClip != null ? _audioClip.samples : -1; }
        }

        public int Channels
        {
            get { return _audioClip != null ? _audioClip.channels : -1; }
        }

        public int Frequency
        {
            get { return _audioClip != null ? _audioClip.frequency : -1; }
        }

        public float Length
        {
            get { return _audioClip != null ? _audioClip.length : -1; }
        }

        public bool IsReadyToPlay
        {
            get { return _audioClip != null && _audioClip.isReadyToPlay; }
        }

        public string Name
        {
            get
            {
                return _audioClip != null ? _audioClip.name : null;
            }
            set
            {
                // Unlike the getter, this does not check for a null clip.
                _audioClip.name = value;
            }
        }

        public void SetData(float[] data, int offsetSamples)
        {
            if (_audioClip != null)
            {
                _audioClip.SetData(data, offsetSamples);
            }
        }

        public void Dispose()
        {
            if (_audioClip != null && !_assetBasedAudioClip)
            {
                UnityEngine.Object.Destroy(_audioClip);
            }
        }
    }
}
