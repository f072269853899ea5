/*
 * Checks the IApplication resolved from the container against the engine's static state. Each test
 * sets fields on Application, Input, Screen or Time and then reads the wrapper's properties, or it
 * calls wrapper methods and reads what they left on Application. EngineTest resets the engine
 * world in its constructor and tests run one at a time, so every static setting here starts from
 * the reset values.
 */
using System;
using System.IO;
using Assets.Plugins;
using Imagine.Common.Unity;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using Xunit;
using NetworkReachability = Imagine.Interface.Enum.NetworkReachability;

namespace Uniject.Tests
{
    public class ApplicationTests : EngineTest
    {
        /// <summary>
        /// Resolves again on every read, so a test that sets a property and must read it back keeps
        /// one instance in a local.
        /// </summary>
        private IApplication App
        {
            get { return Container.Resolve<IApplication>(); }
        }

        [Fact]
        public void PlatformFlagsFollowTheEnginesPlatform()
        {
            // Android and IPhonePlayer must report a touch screen without a physical keyboard, and
            // WebGL must report the reverse.
            Application.platform = RuntimePlatform.Android;
            Assert.True(App.IsAndroid && App.IsTouchScreen && !App.HasPhysicalKeyboard);
            Application.platform = RuntimePlatform.IPhonePlayer;
            Assert.True(App.IsIPad && App.IsTouchScreen && !App.HasPhysicalKeyboard);
            Application.platform = RuntimePlatform.WebGLPlayer;
            Assert.True(App.IsWebGL && !App.IsTouchScreen && App.HasPhysicalKeyboard);
            // Each web-player platform must set IsWebPlayer without also setting the matching
            // standalone-desktop flag.
            Application.platform = RuntimePlatform.WindowsWebPlayer;
            Assert.True(App.IsWebPlayer && !App.IsStandaloneWindows);
            Application.platform = RuntimePlatform.OSXWebPlayer;
            Assert.True(App.IsWebPlayer && !App.IsStandaloneOSX);
            Application.platform = RuntimePlatform.NaCl;
            Assert.True(App.IsChromeBook);
            // On MetroPlayerARM the touch-screen flag is false until Input.multiTouchEnabled is
            // set, so on that platform it follows multitouch and not the platform alone.
            Application.platform = RuntimePlatform.MetroPlayerARM;
            Assert.True(App.IsMetro && !App.IsTouchScreen);
            Input.multiTouchEnabled = true;
            Assert.True(App.IsTouchScreen);
            // Platform is the engine enum member's name as text.
            Assert.Equal("MetroPlayerARM", App.Platform);
        }

        [Fact]
        public void CachingModeComesFromThePreferenceExceptOnTheWeb()
        {
            // With no CachingMode preference stored, Android gives SimpleServerCaching.
            Application.platform = RuntimePlatform.Android;
            Assert.Equal(CachingMode.SimpleServerCaching, App.CachingMode);
            Preferences["CachingMode"] = "None";
            Assert.Equal(CachingMode.None, App.CachingMode);
            // The stored text "0" gives SimpleServerCaching, the same result as having no
            // preference.
            Preferences["CachingMode"] = "0";
            Assert.Equal(CachingMode.SimpleServerCaching, App.CachingMode);

            // Even with a preference that names SimpleServerCaching, WebGL, OSX web player and
            // NaCl still give None, so the platform check wins over the preference.
            Preferences["CachingMode"] = "SimpleServerCaching";
            foreach (var web in new[] { RuntimePlatform.WebGLPlayer, RuntimePlatform.OSXWebPlayer, RuntimePlatform.NaCl })
            {
                Application.platform = web;
                Assert.Equal(CachingMode.None, App.CachingMode);
            }
        }

        [Fact]
        public void VersionReachabilityAndAddressesComeFromTheEngine()
        {
            // "5.3.4f1" is split so that the first number, 5, is the major version and the second,
            // 3, is the minor.
            Application.unityVersion = "5.3.4f1";
            Assert.Equal(5, App.MajorUnityVersion);
            Assert.Equal(3, App.MinorUnityVersion);

            // After the reset reachability reads NotReachable, and each engine value maps to the
            // same-named member of the project's own enum (aliased in the usings).
            Assert.Equal(NetworkReachability.NotReachable, App.InternetReachability);
            Application.internetReachability = UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork;
            Assert.Equal(NetworkReachability.ReachableViaCarrierDataNetwork, App.InternetReachability);
            Application.internetReachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
            Assert.Equal(NetworkReachability.ReachableViaLocalAreaNetwork, App.InternetReachability);

            // An https page address alone does not set ForceHttps on the platform left by the
            // reset. On WebGL it does, and switching the address to http clears it, so the flag
            // needs both the platform and the scheme.
            Application.absoluteURL = "https://play.example/game";
            Assert.False(App.ForceHttps);
            Application.platform = RuntimePlatform.WebGLPlayer;
            Assert.True(App.ForceHttps);
            var app = App;
            app.AbsoluteUrl = "http://play.example/game";
            Assert.False(app.ForceHttps);

            // These calls are expected to be recorded on Application. ExternalCall is written as
            // name(arguments joined by ", ") and ExternalEval as the script text, both in call
            // order.
            App.OpenUrl("https://help.example");
            App.QuitApplication();
            App.ExternalCall("track", "level", 3);
            App.ExternalEval("alert(1)");
            Assert.Equal("https://help.example", Application.openedURL);
            Assert.True(Application.quitRequested);
            Assert.Equal(new[] { "track(level, 3)", "alert(1)" }, Application.pageRequests);
        }

        [Fact]
        public void LoadResetsTheSceneButKeepsWhatIsMarkedToPersist()
        {
            // Load must destroy the object named ActivityOrchestrator, audio clips, iTween
            // components and the textures and materials of ordinary renderers.
            var orchestrator = new GameObject("ActivityOrchestrator");
            var clip = AudioClip.Create("clip", 10, 1, 10, false);
            var tween = new GameObject("Tween").AddComponent<iTween>();
            var plain = RendererWithTexture(new GameObject("Plain"));
            // Textures must survive when the object is tagged DoNotDestroyTexture, holds a
            // TextMesh, holds PersistGameObject, or is a child of such an object.
            var tagged = new GameObject("Tagged") { tag = "DoNotDestroyTexture" };
            var textMesh = new GameObject("Text");
            textMesh.AddComponent<TextMesh>();
            var persisted = new GameObject("Persisted");
            persisted.AddComponent<PersistGameObject>();
            var child = new GameObject("Child");
            child.transform.parent = persisted.transform;
            var kept = new[] { RendererWithTexture(tagged), RendererWithTexture(textMesh), RendererWithTexture(persisted), RendererWithTexture(child) };
            var app = App;
            var beforeLoad = 0;
            app.BeforeLoad += (sender, args) => beforeLoad++;

            app.Load();

            // BeforeLoad must fire exactly once per Load.
            Assert.Equal(1, beforeLoad);
            // Destroyed engine objects convert to false, so this chain of || is false only if
            // every listed object was destroyed.
            Assert.False(orchestrator || clip || tween || plain || plain.mainTexture);
            Assert.All(kept, material => Assert.True(material && material.mainTexture));
            // After the cleanup Load must load the level "ILE".
            Assert.Equal("ILE", Application.loadedLevelName);
        }

        /// <summary>
        /// Reuses the object's MeshRenderer or adds one, gives its material a new 1x1 texture, and
        /// returns the material so that both the material and its texture can be checked after
        /// Load.
        /// </summary>
        private static Material RendererWithTexture(GameObject gameObject)
        {
            var renderer = gameObject.GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>();
            renderer.material.mainTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            return renderer.material;
        }

        [Fact]
        public void ScreenAndTimeReadTheEngineAndTimeScaleWritesThrough()
        {
            Screen.width = 1024;
            Screen.height = 768;
            Screen.dpi = 132f;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Time.deltaTime = 0.02f;
            Time.realtimeSinceStartup = 7f;
            var screen = Container.Resolve<IScreen>();
            var time = Container.Resolve<ITime>();

            // TimeScale is set through ITime, and the check reads Time.timeScale, so the setter
            // must write through to the engine.
            time.TimeScale = 0.5f;

            // Boxing the values into object arrays compares mixed int, float and enum values in
            // one assertion.
            Assert.Equal(new object[] { 1024, 768, 132f, ScreenOrientation.LandscapeLeft }, new object[] { screen.Width, screen.Height, screen.DPI, screen.Orientation });
            Assert.Equal(new[] { 0.02f, 7f, 0.5f }, new[] { time.DeltaTime, time.RealtimeSinceStartup, Time.timeScale });
        }

        [Fact]
        public void StaticNetworkFiguresAreSharedAndPlainOnesAreNot()
        {
            // A latency written through one resolved IClientNetworkInfo must be seen by a later
            // resolve, while a directly constructed ClientNetworkInfo still reads 0.
            Container.Resolve<IClientNetworkInfo>().MediaServerLatency = 42;

            Assert.Equal(42, Container.Resolve<IClientNetworkInfo>().MediaServerLatency);
            Assert.Equal(0, new ClientNetworkInfo().MediaServerLatency);
        }

        [Fact]
        public void LeakOverlayWritesTheHeapThenCountsLargestFirst()
        {
            var overlay = new GameObject("Overlay");
            overlay.AddComponent<DetectLeaks>();
            // These two materials are the only Material objects in the reset world, so the count
            // expected below is 2.
            new Material();
            new Material();
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured because DetectLeaks reports by writing lines to the
            // console.
            Console.SetOut(output);

            try
            {
                // OnGUI is reached through SendMessage, the way the engine calls a component's
                // handler by name.
                overlay.SendMessage("OnGUI");
            }
            finally
            {
                // Restoring in finally keeps a failing OnGUI from leaving the console pointed at
                // this buffer for later tests.
                Console.SetOut(console);
            }

            var lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // The first line must be a positive heap size, then one "Type: count" line per type,
            // largest count first, five lines in all.
            Assert.True(long.Parse(lines[0]) > 0);
            Assert.Equal("UnityEngine.Material: 2", lines[1]);
            Assert.Equal(5, lines.Length);
        }
    }
}
