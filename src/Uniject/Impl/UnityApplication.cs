/*
 * Implements IApplication over Unity's static Application, SystemInfo, Microphone and Network
 * APIs. It covers platform checks, paths, URLs, the engine version and network reachability. Load
 * tears down the current scene's content and loads a fixed level. CachingMode combines the
 * platform with a stored preference. The engine version numbers are parsed lazily into a two-slot
 * array that both version properties share.
 */
using System;
using Imagine.Common.Unity;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using Random = System.Random;
using Imagine.Common.Extensions;
using NetworkReachability = Imagine.Interface.Enum.NetworkReachability;

namespace Uniject.Impl
{
    public class UnityApplication : IApplication
    {
        /// <summary>
        /// Name of the scene object that Load destroys before switching levels.
        /// </summary>
        private const string ContainerGameObjectName = "ActivityOrchestrator";

        /// <summary>
        /// Used when the CachingMode preference is missing or does not convert.
        /// </summary>
        public const CachingMode DefaultCachingMode = CachingMode.SimpleServerCaching;

        private readonly IPreferences _preferences;
        private readonly ILogger _logger;
        private readonly IResourceLoader _resourceLoader;
        /// <summary>
        /// Slot 0 holds the major version and slot 1 the minor; zero means the slot has not been
        /// parsed yet.
        /// </summary>
        private readonly int[] _unityVersionInts = new int[2];
        private string _appConfiguration;
        /// <summary>
        /// Null until first read. A value set through the setter replaces the one Unity reports.
        /// </summary>
        private string _AbsoluteURL;

        public UnityApplication(IPreferences preferences, IResourceLoader resourceLoader, ILogger logger)
        {
            _preferences = preferences;
            _resourceLoader = resourceLoader;
            _logger = logger;
        }

        /// <summary>
        /// Each entry lists names matching one browser and its launch command for Windows and for
        /// OS X; an entry without a launch for a platform leaves those fields null.
        /// </summary>
        private static readonly BrowserInfo[] _browsers = new BrowserInfo[] {
            new BrowserInfo() {
                Names       = new [] { "PhoenixRenamedToFirebirdRenamedToFirefox","Firefox","fire fox"},
                LaunchWindows = "firefox",
                LaunchOSX = "open",
                LaunchOSXArgs = "-a 'Firefox'"},
            new BrowserInfo() {
                Names       = new [] { "ChromeIsAwesomeButDroppedSupportForNPAPI","Chrome","google chrome", "googlechrome"},
                LaunchWindows = "chrome",
                LaunchOSX = "open",
                LaunchOSXArgs = "-a 'Google Chrome'"},
            new BrowserInfo() {
                Names       = new [] { "InternetExploder", "IE", "internetexplorer", "internet explorer" },
                LaunchWindows = "iexplore"
                /*no OSX launching because no internet explorer on mac*/ },
            new BrowserInfo() {
                Names       = new [] { "ThatOneBrowserAppleShipsWith", "Safari" },
                LaunchOSX = "open",
                LaunchOSXArgs = "-a 'Safari'"
                /*no windows launching because no safari on windows*/}
        };

        private class BrowserInfo
        {
            public string[] Names;
            public string LaunchWindows, LaunchOSX, LaunchOSXArgs;
        }

        public event EventHandler BeforeLoad;

        public virtual event EventHandler WindowActivated;

        /// <summary>
        /// BeforeLoad is raised first, so subscribers act before teardown. Then tweens stop, the
        /// container object is destroyed, all audio clips are destroyed, and textures and materials
        /// are stripped from mesh renderers. Finally the level is loaded and unused assets are
        /// unloaded.
        /// </summary>
        public void Load()
        {
            BeforeLoad.RaiseEvent(this, EventArgs.Empty);

            // Returns false when the object or one of its parents carries PersistGameObject, which
            // keeps that renderer's material and texture.
            Func<GameObject, bool> destroyCondition =
                go =>
                    {
                        if (go.GetComponent<PersistGameObject>() || go.GetComponentsInParent<PersistGameObject>().Length != 0)
                        {
                            return false;
                        }
                        return true;
                    };
            iTween.Stop();

            var activityOrchestrator = GameObject.Find(ContainerGameObjectName);
            UnityEngine.Object.Destroy(activityOrchestrator);

            foreach (AudioClip o in UnityEngine.Object.FindObjectsOfType(typeof(AudioClip)))
            {
                UnityEngine.Object.Destroy(o);
            }

            foreach (MeshRenderer o in UnityEngine.Object.FindObjectsOfType(typeof(MeshRenderer)))
            {
                // Renderers tagged DoNotDestroyTexture and objects with a TextMesh are skipped
                // before the persistence check.
                if (o.gameObject.tag == "DoNotDestroyTexture" || o.gameObject.GetComponent<TextMesh>() != null)
                {
                    continue;
                }
                if (!destroyCondition(o.gameObject)) continue;

                // The texture is destroyed before the material, while it can still be reached
                // through that material.
                UnityEngine.Object.Destroy(o.material.mainTexture);
                UnityEngine.Object.Destroy(o.material);
            }

            Application.LoadLevel("ILE");
            // Runs after the level load is requested, to release assets that nothing references
            // any more.
            UnityEngine.Resources.UnloadUnusedAssets();
        }

        public void QuitApplication()
        {
            Application.Quit();
        }

        public bool IsMacAppstoreRelease()
        {
            return false;
        }

        public string Platform
        {
            get
            {
                return Application.platform.ToString();
            }
        }

        public string OperatingSystem
        {
            get
            {
                return SystemInfo.operatingSystem;
            }
        }

        public int SystemMemorySize
        {
            get
            {
                return SystemInfo.systemMemorySize;
            }
        }

        public bool HasMicrophone
        {
            get
            {
                return Microphone.devices.Length > 0;
            }
        }

        public bool IsEditor
        {
            get
            {
                return Application.isEditor;
            }
        }

        public bool IsStandaloneWindows
        {
            get { return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer; }
        }

        public bool IsStandaloneOSX
        {
            get { return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer; }
        }

        public virtual bool IsTouchScreen
        {
            get
            {
                // iPhone player and Android always count as touch screens; Metro counts only when
                // multi-touch is enabled; every other platform gives false.
                return IsIPad
                       || IsAndroid
                       || (IsMetro && Input.multiTouchEnabled);
            }
        }

        public virtual bool HasPhysicalKeyboard
        {
            get
            {
                // Only the iPhone player and Android report no physical keyboard; Metro and every
                // other platform report one.
                return !(IsIPad || IsAndroid);
            }
            
        }

        public bool IsWebPlayer
        {
            get
            {
                return Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer;
            }
        }

        public bool IsChromeBook
        {
            get
            {
                return Application.platform == RuntimePlatform.NaCl;
            }
        }

        public bool IsAndroid
        {
            get
            {
                return Application.platform == RuntimePlatform.Android;
            }
        }

        public bool IsIPad
        {
            get
            {
                return Application.platform == RuntimePlatform.IPhonePlayer;
            }
        }

        public bool IsMetro
        {
            get
            {
                return Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX64 ||
                       Application.platform == RuntimePlatform.MetroPlayerX86;
            }
        }

        public bool IsWebGL
        {
            get
            {
                return Application.platform == RuntimePlatform.WebGLPlayer ;
            }
        }

        public CachingMode CachingMode
        {
            get
            {
                // On web player, NaCl and WebGL the result is always None, whatever is stored.
                // Elsewhere an empty value, or one that ToEnum cannot convert, gives
                // DefaultCachingMode.
                CachingMode mode;
                var cachingMode = _preferences.GetString("CachingMode");

                if (IsWebPlayer || IsChromeBook || IsWebGL)
                {
                    mode = CachingMode.None;
                }
                else if ( string.IsNullOrEmpty(cachingMode) || !cachingMode.ToEnum(out mode))
                {
                    mode = DefaultCachingMode;
                }
                return mode;
            }
        }

        public void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }

        public void ExternalCall(string function, params object[] data)
        {
            Application.ExternalCall(function, data);
        }

        public void ExternalEval(string script)
        {
            Application.ExternalEval(script);
        }

        public string DataPath
        {
            get
            {
                return Application.dataPath;
            }
        }

        public string PersistentDataPath
        {
            get
            {
                return Application.persistentDataPath;
            }
        }


        public string SrcValue
        {
            get
            {
                return Application.srcValue;
            }
        }

        public string AbsoluteUrl
        {
            get
            {
                // Setting null makes the next read fetch Application.absoluteURL again.
                if (_AbsoluteURL == null)
                {
                    _AbsoluteURL = Application.absoluteURL;
                }
                return _AbsoluteURL;
            }
            set
            {
                _AbsoluteURL = value;
            }
        }

        public string UnityVersion
        {
            get { return Application.unityVersion; }
        }

        public int MajorUnityVersion
        {
            get
            {
                // The parse runs whenever this slot is below 1, so a major version that failed to
                // parse is retried on every read.
                if (_unityVersionInts[0] < 1)
                {
                    // need to set both at the same time
                    SetIntegerUnityVersions();
                }
                return _unityVersionInts[0];
            }
        }

        public int MinorUnityVersion
        {
            get
            {
                // A minor version of 0, as in "5.0.1", leaves slot 1 at zero, so each read parses
                // again and still returns 0.
                if (_unityVersionInts[1] < 1)
                {
                    // need to set both at the same time
                    SetIntegerUnityVersions();
                }
                return _unityVersionInts[1];
            }
        }

        void SetIntegerUnityVersions()
        {
            // "5.3.4f1" splits into "5", "3" and "4f1", and only the first two parts are parsed,
            // giving 5 and 3. A string without a dot changes nothing, and a part that is not an
            // integer leaves its slot as it was.
            string[] versionParts = UnityVersion.Split('.');
            if (versionParts.Length > 1)
            {
                for (int i = 0; i < 2; i++)
                {
                    int result;
                    if (int.TryParse(versionParts[i], out result))
                    {
                        _unityVersionInts[i] = result;
                    } 
                }
            }
        }


        public NetworkReachability InternetReachability
        {
            get
            {
                switch (Application.internetReachability)
                {
                    case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
                        return NetworkReachability.ReachableViaCarrierDataNetwork;
                    case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
                        return NetworkReachability.ReachableViaLocalAreaNetwork;
                    // Unity's NotReachable, and any value not listed above, maps to NotReachable.
                    default:
                        return NetworkReachability.NotReachable;
                }
            }
        }

        public string IPAddress
        {
            get
            {
                return Network.player.ipAddress;
            }
        }

        public virtual string Arguments
        {
            // Always null here; subclasses can override it.
            get { return null; }
        }

        public bool ForceHttps
        {
            get
            {
                // True only for WebGL builds whose page URL starts with "https".
                if (IsWebGL && AbsoluteUrl != null && AbsoluteUrl.StartsWith("https"))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
