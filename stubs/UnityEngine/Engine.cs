// Stand-in for the Unity engine's static services (Application, Screen, SystemInfo, Input,
// Microphone, Network, Time, Resources, Debug, GUILayout, Mathf): the engine is not rebuilt here.
// Each value is a field that the host part (tests, the example) sets, as a device would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform;
        public static bool isEditor;
        public static string dataPath;
        public static string persistentDataPath;
        public static string srcValue;
        public static string absoluteURL;
        public static string unityVersion;
        public static NetworkReachability internetReachability;

        public static string loadedLevelName;

        /// <summary>
        /// Host part: the address that the game last asked the engine to open.
        /// </summary>
        public static string openedURL;

        /// <summary>
        /// Host part: whether the game asked the engine to quit.
        /// </summary>
        public static bool quitRequested;

        /// <summary>
        /// Host part: what the page that hosts the game was asked, in order: a call as
        /// "function(arg, ...)", a script as it is.
        /// </summary>
        public static readonly List<string> pageRequests = new List<string>();

        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
        }

        public static void OpenURL(string url)
        {
            openedURL = url;
        }

        public static void Quit()
        {
            quitRequested = true;
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            pageRequests.Add(functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void ExternalEval(string script)
        {
            pageRequests.Add(script);
        }
    }

    public static class Screen
    {
        public static float dpi;
        public static int width;
        public static int height;
        public static bool fullScreen;
        public static ScreenOrientation orientation;
    }

    public static class SystemInfo
    {
        public static string operatingSystem;
        public static int systemMemorySize;
    }

    public static class Input
    {
        public static bool multiTouchEnabled;
    }

    public static class Microphone
    {
        public static string[] devices = new string[0];
    }

    public struct NetworkPlayer
    {
        public string ipAddress;
    }

    public static class Network
    {
        public static NetworkPlayer player;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float realtimeSinceStartup;
        public static float timeScale = 1f;
    }

    public static class Resources
    {
        /// <summary>
        /// Host part: the built player's resources by path.
        /// </summary>
        public static readonly Dictionary<string, Object> table = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object resource;
            return table.TryGetValue(path, out resource) && resource ? resource : null;
        }

        /// <summary>
        /// The stand-in keeps no references between assets, so it has nothing to release.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            Console.WriteLine(text);
        }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        OSXWebPlayer,
        WindowsWebPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        NaCl,
        MetroPlayerX86,
        MetroPlayerX64,
        MetroPlayerARM,
        WebGLPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight
    }
}
