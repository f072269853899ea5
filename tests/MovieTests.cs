/*
 * Drives an Android movie plugin through simulated engine frames, answering the native player's
 * queries from a shared table and checking the native calls it records. The first test follows one
 * movie from start to unload. It loads the movie, waits for the thumbnail texture to be
 * initialised and for a muted warm-up playback, then plays the movie to its end and replays it. It
 * then pauses and resumes the app and finally destroys the object. The second test checks that a
 * player stuck in an error state reports the error a single time.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Primitives;
using Uniject.Impl;
using UnityEngine;
using Xunit;

namespace Uniject.Tests
{
    public class MovieTests : EngineTest
    {
        /// <summary>
        /// Static log of native calls, shared across every plugin instance, so tests clear it or
        /// read only its tail.
        /// </summary>
        private static List<string> Calls
        {
            get { return AndroidJavaObject.calls; }
        }

        /// <summary>
        /// Advances the engine one frame per iteration; the plugin's state machine moves only when
        /// frames run.
        /// </summary>
        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.RunFrame();
            }
        }

        [Fact]
        public void MovieCapturesAThumbnailPlaysToItsEndAndUnloads()
        {
            var gameObject = Container.Resolve<IGameObjectFactory>().FindOrCreate("Movie");
            GameObject.Find("Movie").AddComponent<MeshRenderer>();
            AndroidJavaObject.answers["GetStatus"] = 1;
            AndroidJavaObject.answers["GetVideoWidth"] = 320;
            AndroidJavaObject.answers["GetVideoHeight"] = 240;
            AndroidJavaObject.answers["GetDuration"] = 90500;
            var movie = new UnityAndroidMoviePlugin(gameObject, "intro.mp4", Logger);
            var events = new List<string>();
            MovieInitializedEventArgs initialized = null;
            movie.MovieInitialized += (sender, args) => initialized = args;
            movie.MoviePlayRequested += (sender, args) => events.Add("play");
            movie.MovieFinished += (sender, args) => events.Add("finished");

            // Two frames are enough for the plugin to create the texture, attach it to the
            // renderer and raise MovieInitialized.
            Frames(2);
            var texture = (Texture2D)((UnityTexture2D)initialized.Texture).InternalUnityObject;
            Assert.Same(texture, GameObject.Find("Movie").GetComponent<MeshRenderer>().material.mainTexture);
            Assert.Equal(new[] { 320, 240, 320, 240 }, new[] { initialized.Width, initialized.Height, texture.width, texture.height });
            // The native side receives the engine texture's native id so it can draw video frames
            // into it.
            Assert.Contains("SetUnityTexture(" + texture.GetNativeTextureID() + ")", Calls);

            // Clearing the log makes the next assertion see only the warm-up calls.
            Calls.Clear();
            Frames(6);
            // Seven calls over six frames: a muted start, three texture updates, then a pause and
            // a volume restore before the movie counts as ready.
            Assert.Equal(new[] { "SetVolume(0)", "Play(0)", "UpdateVideoTexture()", "UpdateVideoTexture()", "UpdateVideoTexture()", "Pause()", "SetVolume(1)" }, Calls);
            Assert.True(movie.IsReadyToPlay);

            movie.Play();
            Frames(1);
            // A status of 2 from the player is what produces the finished event on the next
            // frames.
            AndroidJavaObject.answers["GetStatus"] = 2;
            Frames(3);
            movie.Play();
            Frames(1);
            Assert.Equal(new[] { "play", "finished", "play" }, events);

            GameObject.Find("Movie").SendMessage("OnApplicationPause", true);
            GameObject.Find("Movie").SendMessage("OnApplicationPause", false);
            Assert.Equal(new[] { "Pause()", "RePlay()" }, Calls.Skip(Calls.Count - 2));
            // The 90500 answered by GetDuration is reported as 90.5, so the plugin converts
            // milliseconds to seconds.
            Assert.Equal(90.5f, movie.Duration);

            gameObject.Destroy(0f);
            Assert.Equal(new[] { "UnLoad()", "Destroy()" }, Calls.Skip(Calls.Count - 2));
        }

        [Fact]
        public void PlayerErrorIsLoggedOnce()
        {
            var gameObject = Container.Resolve<IGameObjectFactory>().Create();
            // The player reports status 6 on every frame, yet only three log lines appear in
            // total.
            AndroidJavaObject.answers["GetStatus"] = 6;
            AndroidJavaObject.answers["GetError"] = 100;
            AndroidJavaObject.answers["GetErrorExtra"] = -1004;
            new UnityAndroidMoviePlugin(gameObject, "broken.mp4", Logger);

            Frames(3);

            Assert.Equal(new[] { "Loading video at: broken.mp4", "Critical error encountered playing back video", "Error: 100 SubError: -1004" }, Logger.Lines);
        }
    }
}
