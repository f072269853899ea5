/*
 * Contracts for web requests and timed actions: a factory makes a client for a URL, optional post
 * data, headers and flags; the client reports progress and exposes its response as text, bytes,
 * textures, a clip, a movie or an asset bundle. A retrying variant adds success, retry and failure
 * events.
 */
using System;
using System.Collections.Generic;
using Imagine.Common.Tasks;

namespace Imagine.Interface.Primitives
{
    [Flags]
    public enum CallFlags
    {
        /// <summary>
        /// None is the only flag, so every call passes CallFlags.None.
        /// </summary>
        None = 0
    }

    public class WebClientArgs : EventArgs
    {
        public string Error { get; set; }
        public string Url { get; set; }
    }

    public interface IWebClient : IDisposable
    {
        event EventHandler<WebClientArgs> OnStart;
        /// <summary>
        /// Uses the custom Task from Imagine.Common.Tasks, so continuations run on the thread that
        /// completes the request.
        /// </summary>
        Task<IWebClient> CompletionTask { get; }
        bool IsDone { get; }
        string Error { get; }
        ITexture2D Texture { get; }
        ITexture2D NonReadableTexture { get; }
        IAudioClip AudioClip { get; }
        string Text { get; }
        IMovieTexture Movie { get; }
        IAssetBundle AssetBundle { get; }
        byte[] Bytes { get; }
        float Progress { get; }
        Dictionary<string, string> ResponseHeaders { get; }
    }

    public interface IRetryingWebClient : IWebClient
    {
        /// <summary>
        /// WebClientArgs carries the URL and any error with each of these events.
        /// </summary>
        event EventHandler<WebClientArgs> OnSuccess;
        event EventHandler<WebClientArgs> OnRetry;
        event EventHandler<WebClientArgs> OnFailure;
    }

    /// <summary>
    /// The game's maker of web requests, handed in.
    /// </summary>
    public interface IWebClientFactory
    {
        IWebClient Create(string url, byte[] postData, Dictionary<string, string> headers, CallFlags callFlags);
    }

    /// <summary>
    /// The game's timer, handed in: runs an action after a delay in seconds.
    /// </summary>
    public interface IDelayHandler : IDisposable
    {
        /// <summary>
        /// The delay is in seconds; WaitingOnDelay reports whether actions are still queued.
        /// </summary>
        void EnqueueAction(Action action, float delay);
        bool WaitingOnDelay { get; }
    }
}
