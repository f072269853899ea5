/*
 * Reads a tar animation from the path given as the first argument, builds a Zenject container from
 * the engine modules plus four local implementations of the services the modules leave to the game
 * (logging, preferences, layer names and WAV decoding), and parses the animation with "wav" audio.
 * It prints the animation's JSON, its atlas size and its sound's shape. It then loops that sound
 * on a "Voice" channel, runs one engine frame through EngineHost and prints the last volume level
 * reported. The exit code is 1 when the file cannot be read and 0 otherwise.
 */
using System;
using System.IO;
using Assets.Plugins;
using Imagine.Common.Tasks;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject;
using Uniject.Impl;
using UnityEngine;
using Zenject;

namespace Example
{
    /// <summary>
    /// Plays the game's part and the engine's: joins the container, parses a tar animation, loops
    /// its sound for one frame and prints what came of it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no argument the path is empty, which File.ReadAllBytes rejects with an
            // ArgumentException, so this case also lands in the catch below and returns 1.
            var path = args.Length > 0 ? args[0] : string.Empty;
            byte[] tar;
            try
            {
                tar = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                // The filter catches only I/O, permission and bad-path errors; any other exception
                // from the read propagates out of Main.
                Console.Error.WriteLine("Cannot read the tar animation '" + path + "': " + e.Message);
                return 1;
            }

            var container = new DiContainer();
            container.Install(new ClassesToSelfModule());
            container.Install(new UnityModule());
            // ToInstance hands every resolve the same object, so everything in the container
            // shares one logger, one preferences reader, one layer table and one clip factory.
            container.Bind<ILogger>().ToInstance(new ConsoleLogger());
            container.Bind<IPreferences>().ToInstance(new EnvironmentPreferences());
            container.Bind<ILayerMask>().ToInstance(new BuiltInLayers());
            container.Bind<IAudioClipFactory>().ToInstance(new WaveClipFactory());

            // Result is read at once and this Task has no way to wait, so the parse must already
            // have completed by the time Parse returns; otherwise Result is still null.
            var animation = container.Resolve<ITarAnimationParser>().Parse(tar, "wav").Result;
            Console.WriteLine(animation.JSON);
            Console.WriteLine("atlas: " + animation.Atlas.Width + " x " + animation.Atlas.Height);
            Console.WriteLine("sound: " + animation.Sound.Samples + " samples, " + animation.Sound.Channels + " channels");

            var voice = container.Resolve<ISoundChannelFactory>().Create("Voice").AudioSource;
            var level = 0f;
            voice.IsVolumeEventSubscribed = true;
            // The lambda overwrites the captured local, so only the last level reported before
            // printing survives; if no event fires, 0 is printed.
            voice.VolumeLevelUpdated += (sender, e) => level = e.Level;
            voice.LoopSound(animation.Sound);
            EngineHost.RunFrame();
            Console.WriteLine("level: " + level);
            return 0;
        }

        private class ConsoleLogger : ILogger
        {
            public void Debug(string message)
            {
                Console.WriteLine(message);
            }

            public void DebugFormat(string format, params object[] args)
            {
                // Console.WriteLine(format, args) applies composite formatting, so "{0} of {1}"
                // with args 3 and 5 prints "3 of 5".
                Console.WriteLine(format, args);
            }
        }

        private class EnvironmentPreferences : IPreferences
        {
            public string GetString(string key)
            {
                // An unset variable comes back as null.
                return Environment.GetEnvironmentVariable(key);
            }
        }

        private class BuiltInLayers : ILayerMask
        {
            public int NameToLayer(string layerName)
            {
                // The index in this fixed list is the layer: "Default" gives 0, "TransparentFX" 1,
                // "Ignore Raycast" 2, and any other name, null included, gives -1.
                return Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast" }, layerName);
            }
        }

        /// <summary>
        /// Reads 16-bit PCM WAV bytes into an engine clip.
        /// </summary>
        private class WaveClipFactory : IAudioClipFactory
        {
            /// <summary>
            /// compressionType is not read; the bytes are always parsed as a RIFF WAV file.
            /// </summary>
            public Task<IAudioClip> Create(byte[] bytes, string compressionType)
            {
                // Starting at 12 skips the RIFF header ("RIFF", a 4-byte size, "WAVE") and lands
                // on the first chunk.
                int channels = 0, frequency = 0, position = 12;
                // Each chunk header needs 8 bytes, a 4-character id and a 4-byte size, so the walk
                // stops when fewer than 8 remain.
                while (position + 8 <= bytes.Length)
                {
                    var chunk = System.Text.Encoding.ASCII.GetString(bytes, position, 4);
                    var size = BitConverter.ToInt32(bytes, position + 4);
                    position += 8;
                    if (chunk == "fmt ")
                    {
                        // Inside "fmt " the channel count is at offset 2 and the sample rate at
                        // offset 4; the format code and bit depth are not checked, and samples are
                        // read as 16-bit.
                        channels = BitConverter.ToInt16(bytes, position + 2);
                        frequency = BitConverter.ToInt32(bytes, position + 4);
                    }
                    else if (chunk == "data")
                    {
                        // Two bytes per 16-bit sample: a data chunk of 4000 bytes yields 2000
                        // floats.
                        var data = new float[size / 2];
                        for (int i = 0; i < data.Length; i++)
                        {
                            // Dividing by 32768 maps -32768 to -1.0 and 32767 to just under 1.0.
                            data[i] = BitConverter.ToInt16(bytes, position + i * 2) / 32768f;
                        }
                        // The clip's length is in frames per channel, so 2000 floats in stereo
                        // give 1000; the "fmt " chunk must come before "data", or channels is
                        // still 0 here and the division throws.
                        var clip = AudioClip.Create("sound", data.Length / channels, channels, frequency, false);
                        clip.SetData(data, 0);
                        // The task is completed before it is returned, so continuations added to
                        // it run immediately.
                        var made = new TaskCompletionSource<IAudioClip>();
                        made.SetResult(new UnityAudioClip(clip));
                        return made.Task;
                    }
                    // RIFF pads odd-sized chunks to an even length: a 13-byte chunk advances the
                    // position by 14.
                    position += size + size % 2;
                }
                // Reached when the walk runs off the end without finding a "data" chunk.
                throw new InvalidDataException("No PCM data in the WAV sound.");
            }
        }
    }
}
