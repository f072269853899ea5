/*
 * Exercises the audio wrappers: sound channels from ISoundChannelFactory, the IAudioSource each
 * carries, UnityAudioClip, and both IWaveConverter bindings. Sources are driven by setting Time
 * and calling play and pause methods, and EngineHost.RunFrame lets per-frame work such as
 * volume-level events run. The iOS converter test rebuilds the container with in-memory file and
 * forwarder classes, so the temp-file round trip runs without a device.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject.Impl;
using UnityEngine;
using Xunit;

namespace Uniject.Tests
{
    public class AudioTests : EngineTest
    {
        /// <summary>
        /// Makes a one-second clip (4410 samples per channel at 4410 Hz) filled with a single
        /// value, so any level measured from it equals that value.
        /// </summary>
        private static UnityAudioClip Clip(float value, int channels = 1)
        {
            var clip = AudioClip.Create("clip", 4410, channels, 4410, false);
            clip.SetData(Enumerable.Repeat(value, 4410 * channels).ToArray(), 0);
            return new UnityAudioClip(clip);
        }

        [Fact]
        public void SoundChannelIsANamedObjectOnTheIgnoreRaycastLayerUntilDisposed()
        {
            // Creating the "Voice" channel must make a game object named "Audio_Voice" on layer 2,
            // the layer Layers gives for "Ignore Raycast"; disposing the channel must remove that
            // object.
            var channel = Container.Resolve<ISoundChannelFactory>().Create("Voice");

            var engineObject = GameObject.Find("Audio_Voice");
            Assert.Equal(2, engineObject.layer);
            Assert.NotNull(channel.AudioSource);
            Assert.NotNull(engineObject.GetComponent<AudioSource>());

            channel.Dispose();
            Assert.Null(GameObject.Find("Audio_Voice"));
        }

        [Fact]
        public void PlaybackKeepsTimeThroughPauseAndReportsTheLevelEachFrame()
        {
            var source = Container.Resolve<ISoundChannelFactory>().Create("Voice").AudioSource;
            var levels = new List<float>();
            source.VolumeLevelUpdated += (sender, args) => levels.Add(args.Level);
            source.Clip = Clip(0.5f);

            // Setting 5 s on a one-second clip is expected to read back 0.999 to three places, so
            // a time past the end is held just short of the clip length.
            source.Time = 5f;
            Assert.Equal(0.999f, source.Time, 3);
            source.Play();
            Assert.True(source.IsPlaying);
            // Play restarts from zero even though Time was set first.
            Assert.Equal(0f, source.Time);
            // Three frames run in all, giving three events: the level reads 0 on the frame before
            // IsVolumeEventSubscribed is set, and 0.5, the clip's value, on the frame after and on
            // the frame after Stop.
            EngineHost.RunFrame();
            source.IsVolumeEventSubscribed = true;
            EngineHost.RunFrame();

            source.Time = 0.5f;
            source.Pause();
            Assert.False(source.IsPlaying);
            Assert.True(source.IsPaused);
            // Resume continues from the paused 0.5 s.
            source.Resume();
            Assert.Equal(0.5f, source.Time);
            Assert.True(source.IsPlaying && !source.IsPaused);
            // HasBeenPlayed stays false while the clip plays and turns true only after Stop.
            Assert.False(source.HasBeenPlayed);
            source.Stop();
            Assert.True(source.HasBeenPlayed);
            EngineHost.RunFrame();

            Assert.Equal(new[] { 0f, 0.5f, 0.5f }, levels);
        }

        [Fact]
        public void LoopingSetsTheClipAndPlayStopOrLoopDropsAPause()
        {
            var source = Container.Resolve<ISoundChannelFactory>().Create("Voice").AudioSource;
            // 8820 samples at 4410 Hz is two seconds, so 1.5 s lies inside the clip and reads back
            // exactly.
            var looped = new UnityAudioClip(AudioClip.Create("long", 8820, 1, 4410, false));

            source.LoopSound(looped);
            source.Time = 1.5f;
            Assert.Same(looped, source.Clip);
            Assert.Equal(1.5f, source.Time);

            source.Pause();
            // Play after Pause clears the pause.
            source.Play();
            Assert.False(source.IsPaused);
            source.Time = 1f;
            source.Pause();
            // Stop after a pause drops the paused position, so the following Resume starts from 0.
            source.Stop();
            source.Resume();
            Assert.Equal(0f, source.Time);
            source.Time = 1f;
            source.Pause();
            // LoopSound also clears a pending pause.
            source.LoopSound(looped);
            Assert.False(source.IsPaused);
        }

        [Fact]
        public void CuePointsReachTheirListeners()
        {
            var source = Container.Resolve<ISoundChannelFactory>().Create("Voice").AudioSource;
            var args = new CuePointReachedEventArgs();
            CuePointReachedEventArgs reached = null;
            source.CuePointReached += (sender, e) => reached = e;

            // The event must pass on the very args object given, not a copy.
            source.RaiseCuePointsReached(this, args);

            Assert.Same(args, reached);
        }

        [Fact]
        public void ClipsGiveTheirDataAndAreDestroyedUnlessAssetBased()
        {
            var stereo = Clip(0.25f, 2);
            // GetData returns samples times channels floats, 4410 * 2 here.
            Assert.Equal(4410 * 2, stereo.GetData().Length);

            // A wrapper around no clip must give -1 samples, a null name and null data rather than
            // throw.
            var missing = new UnityAudioClip(null);
            Assert.Equal(-1, missing.Samples);
            Assert.Null(missing.Name);
            Assert.Null(missing.GetData());

            // Passing true marks the clip as asset based: Dispose leaves its engine clip alive,
            // while the plain stereo clip is destroyed and converts to false.
            var asset = new UnityAudioClip(AudioClip.Create("asset", 1, 1, 1, false), true);
            asset.Dispose();
            stereo.Dispose();
            Assert.True(asset.InternalUnityObject);
            Assert.False(stereo.InternalUnityObject);
        }

        [Fact]
        public void NoopConverterHandsTheBytesBackAsWave()
        {
            var converter = Container.Resolve<IWaveConverter>();
            WaveConvertCompletedArgs completed = null;
            converter.ConversionComplete += (sender, args) => completed = args;

            // The default converter must raise ConversionComplete before this call returns,
            // handing back the same bytes as ".wav".
            converter.ConvertFromBytesAsync(new byte[] { 1, 2 });

            Assert.Equal(new byte[] { 1, 2 }, completed.Bytes);
            Assert.Equal(".wav", completed.Format);
        }

        [Fact]
        public void IosConverterHandsTheNativeResultOnAndRemovesItsTempFiles()
        {
            // The platform is set to IPhonePlayer before the container is rebuilt and the
            // in-memory IFile, IPaths and forwarder are bound, so the resolved converter uses
            // them.
            Application.platform = RuntimePlatform.IPhonePlayer;
            var files = new Files();
            var forwarder = new Forwarder(files);
            Container = BuildContainer();
            Container.Bind<IFile>().ToInstance(files);
            Container.Bind<IPaths>().ToInstance(files);
            Container.Bind<IIosWaveConverterForwarder>().ToInstance(forwarder);
            var converter = Container.Resolve<IWaveConverter>();
            var completed = new List<WaveConvertCompletedArgs>();
            converter.ConversionComplete += (sender, args) => completed.Add(args);

            // Of the three conversions only the first completes, with the forwarder's 0xAA
            // appended and format ".m4a". The failed one logs its error and raises no event, the
            // one after Reset raises none either, and no temp file is left in the store.
            converter.ConvertFromBytesAsync(new byte[] { 1, 2 });
            forwarder.Error = "codec missing";
            converter.ConvertFromBytesAsync(new byte[] { 3 });
            forwarder.Error = string.Empty;
            converter.Reset();
            converter.ConvertFromBytesAsync(new byte[] { 4 });

            Assert.Equal(new byte[] { 1, 2, 0xAA }, completed.Single().Bytes);
            Assert.Equal(".m4a", completed.Single().Format);
            Assert.Equal(new[] { "Conversion of recording failed: codec missing" }, Logger.Lines);
            Assert.Empty(files.Stored);
        }

        private class Files : IFile, IPaths
        {
            public readonly Dictionary<string, byte[]> Stored = new Dictionary<string, byte[]>();
            private int _count;

            public void WriteAllBytes(string path, byte[] bytes) { Stored[path] = bytes; }
            public bool Exists(string path) { return Stored.ContainsKey(path); }
            public byte[] ReadAllBytes(string path) { return Stored[path]; }
            public void Delete(string path) { Stored.Remove(path); }
            /// <summary>
            /// A running counter makes each temp path differ from every earlier one.
            /// </summary>
            public string GetTempFilePath(string extension) { return "tmp" + ++_count + "." + extension; }
        }

        /// <summary>
        /// Plays the device: converts by appending a byte, or fails with its error.
        /// </summary>
        private class Forwarder : IIosWaveConverterForwarder
        {
            private readonly Files _files;
            public string Error = string.Empty;

            public Forwarder(Files files) { _files = files; }

            public IosWaveConverter WaveConverter { get; set; }

            public void Convert(string wavPath, string aacPath)
            {
                // An empty Error means success: the output file is written as the input bytes plus
                // 0xAA.
                if (Error == string.Empty)
                    _files.WriteAllBytes(aacPath, _files.ReadAllBytes(wavPath).Concat(new byte[] { 0xAA }).ToArray());
                // The converter is called back in both cases; a non-empty string reports the
                // failure.
                WaveConverter.WaveConversionCompleteCallback(Error);
            }
        }
    }
}
