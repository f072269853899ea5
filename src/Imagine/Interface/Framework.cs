/*
 * Contracts for the services the game code reaches through injection: logging, file access, temp
 * paths, preferences, platform and application queries, network timing figures and keyboard input.
 * The keyboard contracts are layered: IKeyboard carries the input events with Enable and Disable,
 * IOnScreenKeyboard adds show and hide events, and IKeyboardController combines keyboard events
 * with sprite visibility and disposal. InputArgs carries the text and the last key with each
 * keyboard event.
 */
using System;
using Imagine.Common;
using Imagine.Interface.Enum;

namespace Imagine.Interface.Framework
{
    public interface ILogger
    {
        void Debug(string message);
        void DebugFormat(string format, params object[] args);
    }

    public interface IFile
    {
        void WriteAllBytes(string path, byte[] bytes);
        bool Exists(string path);
        byte[] ReadAllBytes(string path);
        void Delete(string path);
    }

    public interface IPaths
    {
        string GetTempFilePath(string extension);
    }

    public interface IPreferences
    {
        /// <summary>
        /// The environment-variable implementation in Program returns null for an absent key, so
        /// callers may have to handle null.
        /// </summary>
        string GetString(string key);
    }

    public interface IApplication
    {
        event EventHandler BeforeLoad;
        event EventHandler WindowActivated;
        void Load();
        void QuitApplication();
        bool IsMacAppstoreRelease();
        string Platform { get; }
        string OperatingSystem { get; }
        int SystemMemorySize { get; }
        bool HasMicrophone { get; }
        bool IsEditor { get; }
        bool IsStandaloneWindows { get; }
        bool IsStandaloneOSX { get; }
        bool IsTouchScreen { get; }
        bool HasPhysicalKeyboard { get; }
        bool IsWebPlayer { get; }
        bool IsChromeBook { get; }
        bool IsAndroid { get; }
        bool IsIPad { get; }
        bool IsMetro { get; }
        bool IsWebGL { get; }
        CachingMode CachingMode { get; }
        void OpenUrl(string url);
        void ExternalCall(string function, params object[] data);
        void ExternalEval(string script);
        string DataPath { get; }
        string PersistentDataPath { get; }
        string SrcValue { get; }
        string AbsoluteUrl { get; set; }
        string UnityVersion { get; }
        int MajorUnityVersion { get; }
        int MinorUnityVersion { get; }
        /// <summary>
        /// This is the interface's own NetworkReachability from Imagine.Interface.Enum, not the
        /// engine's type of the same name.
        /// </summary>
        NetworkReachability InternetReachability { get; }
        string IPAddress { get; }
        string Arguments { get; }
        bool ForceHttps { get; }
    }

    public interface IClientNetworkInfo
    {
        Int32 WebGlJavascriptDownloadTime { get; set; }
        Int32 TotalClientDownloadTime { get; set; }
        Int32 ApproximateThroughput { get; set; }
        Int32 MediaServerLatency { get; set; }
        Int32 GetNextActivityRoundTripTime { get; set; }
        Int32 ActivityCompletedRoundTripTime { get; set; }
        Int32 ManagerRoundTripTime { get; set; }
        Int32 LoggerRoundTripTime { get; set; }
        Int32 LastActivityLoadTime { get; set; }
        Int32 PendingRecordingUploads { get; set; }
        Int32 NumberMediaRetries { get; set; }
        Int32 NumberServerRetries { get; set; }
    }

    public enum KeyboardType
    {
        Default,
        Email,
        Numbers,
        Url,
        Password
    }

    public class InputArgs : EventArgs
    {
        /// <summary>
        /// Text and LastKey are fixed once constructed, while Handled keeps a public setter, so a
        /// listener can change it after the event is raised.
        /// </summary>
        public InputArgs(string text, KeyCode lastKey, bool handled)
        {
            Text = text;
            LastKey = lastKey;
            Handled = handled;
        }

        public string Text { get; private set; }
        /// <summary>
        /// KeyCode here is Imagine.Common.KeyCode; the char extension turns 'A' into KeyCode.A,
        /// value 97.
        /// </summary>
        public KeyCode LastKey { get; private set; }
        public bool Handled { get; set; }
    }

    public interface IKeyboard
    {
        event EventHandler<InputArgs> InputComplete;
        event EventHandler<InputArgs> InputChanged;
        event EventHandler<InputArgs> NextInput;
        void Enable();
        void Disable();
    }

    public interface IOnScreenKeyboard : IKeyboard
    {
        event EventHandler<EventArgs> OnScreenKeyboardShown;
        event EventHandler<EventArgs> OnScreenKeyboardHidden;
        void SetInactive();
        void Reset(string text);
        void PrepareForKeyboardInput(KeyboardType keyboardType, string startingText);
    }

    public interface ISpriteController
    {
        bool Visible { get; set; }
    }

    /// <summary>
    /// The on-screen events, Reset and PrepareForKeyboardInput are declared again rather than
    /// inherited from IOnScreenKeyboard, so an IKeyboardController is not an IOnScreenKeyboard.
    /// </summary>
    public interface IKeyboardController : IKeyboard, ISpriteController, IDisposable
    {
        event EventHandler<EventArgs> OnScreenKeyboardShown;
        event EventHandler<EventArgs> OnScreenKeyboardHidden;
        void Reset(string text);
        void PrepareForKeyboardInput(KeyboardType keyboardType, string startingText);
        /// <summary>
        /// The press area and the text are passed in as separate sprite controllers, each with its
        /// own Visible flag.
        /// </summary>
        void SetPressAreaController(ISpriteController pressAreaController);
        void SetTextController(ISpriteController textController);
        void SetFocus(bool hasFocus);
        float ActualWidth { get; }
        float ActualHeight { get; }
        bool IsOnScreenKeyboard { get; }
    }

    /// <summary>
    /// The game's tweening service, handed in.
    /// </summary>
    public interface ITweener
    {
    }
}
