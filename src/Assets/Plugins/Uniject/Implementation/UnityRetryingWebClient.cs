/*
 * Wraps a web request so that a failed attempt is made again through a fresh factory-created
 * client, with a growing delay between attempts. The constructor starts the first attempt. When
 * each inner client's completion task finishes, CheckIfShouldRetry runs and does one of three
 * things: it resolves the outer task, it gives up, or it schedules RetryConnection on the delay
 * handler. RetryConnection disposes the old client and starts a new one. Property getters forward
 * to whichever inner client is current, and CompletionTask resolves once, with the last inner
 * client.
 */
using System;
using Imagine.Common;
using Imagine.Common.Tasks;
using Imagine.Interface.Primitives;
using System.Collections.Generic;
using Imagine.Common.Extensions;
using System.Text.RegularExpressions;

namespace Assets.Plugins.Uniject.Implementation
{
    public class UnityRetryingWebClient : IDisposable, IWebClient, IRetryingWebClient
    {
        /// <summary>
        /// Counts total attempts, not retries. _tryCount is raised before each attempt, and a retry
        /// is scheduled only while it is below 3, so a request is made at most three times.
        /// </summary>
        private const int MaxRetries = 3;

        private readonly IWebClientFactory _webClientFactory;
        private readonly string _url;
        private readonly byte[] _postData;
        private readonly Dictionary<string,string> _headers;
        /// <summary>
        /// Base delay multiplied by the attempt count, so the waits before the second and third
        /// attempts are 5 and 10 in the delay handler's units.
        /// </summary>
        private readonly float _retryDelay = 5.0f;

        private IWebClient _webClient;
        private readonly TaskCompletionSource<IWebClient> _tcs;
        private readonly CallFlags _callFlags;
        private int _tryCount;
        private readonly IDelayHandler _delayHandler;
        private string _lastError;

        public event EventHandler<WebClientArgs> OnSuccess;
        public event EventHandler<WebClientArgs> OnRetry;
        public event EventHandler<WebClientArgs> OnFailure;
        public event EventHandler<WebClientArgs> OnStart;

        public UnityRetryingWebClient( IWebClientFactory webClientFactory,
                                       IDelayHandler delayHandler,
                                       string url,
                                       byte[] postData,
                                       Dictionary<string,string> headers,
                                       CallFlags callFlags )
        {
            _webClientFactory   = webClientFactory;
            _delayHandler       = delayHandler;
            _url                = url;
            _postData           = postData;
            _headers            = headers;
            _callFlags          = callFlags;
            _tcs                = new TaskCompletionSource<IWebClient>();
            
            // The first attempt begins during construction; there is no separate start call.
            TryConnection();
        }

        private void TryConnection()
        {
            _tryCount++;
            _webClient = _webClientFactory.Create(_url, _postData, _headers, _callFlags);
            // Each new inner client gets its own forwarding handler, and the outer client is
            // passed as sender so listeners see one source across all attempts.
            _webClient.OnStart += (sender, args) => OnStart.RaiseEvent(this, args);
            // ExecuteSynchronously runs the retry check on the thread that completes the inner
            // task, rather than scheduling it separately.
            _webClient.CompletionTask.ContinueWith(CheckIfShouldRetry, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Judges one attempt from the inner client's Error: empty means success, otherwise the
        /// leading status code chooses between retry and failure. The error is kept in _lastError
        /// so OnRetry can report it later.
        /// </summary>
        private void CheckIfShouldRetry(Task<IWebClient> task)
        {
            _lastError = task.Result.Error;
            var responseCode = GetResponseCode(_lastError);

            //We are good, raise success and resolve task
            if( String.IsNullOrEmpty(_lastError) )
            {
                OnSuccess.RaiseEvent(this, GetRetryingArgs(String.Empty));
                _tcs.SetResult( task.Result );
            }
            //Retry connection
            else if( _tryCount < MaxRetries && IsWorthRetrying(responseCode) )
            {
                // Attempt n waits 5 * n, so 5 after the first failure and 10 after the second.
                // Until the action runs, IsDone reports false because the delay handler is
                // waiting.
                _delayHandler.EnqueueAction(RetryConnection, _retryDelay * _tryCount);
            }
            //We give up, raise failure and resolve task 
            else
            {
                OnFailure.RaiseEvent(this, GetRetryingArgs(_lastError));
                _tcs.SetResult( task.Result );
            }
        }

        /// <summary>
        /// Raised with the previous attempt's error before the old client is disposed and a new one
        /// is created.
        /// </summary>
        private void RetryConnection()
        {
            OnRetry.RaiseEvent(this, GetRetryingArgs(_lastError));
            
            //Cleanup last retrieved asset
            if( _webClient != null )
            {
                _webClient.Dispose();
                _webClient = null;
            }
            
            TryConnection();
        }

        private WebClientArgs GetRetryingArgs(string error)
        {
            return new WebClientArgs
            {
                Error = error,
                Url = _url
            };
        }

        
        /// <summary>
        /// Reads a status code from digits at the very start of the error text, e.g. "503 Service
        /// Unavailable" gives 503. Text without leading digits gives 0.
        /// </summary>
        private int GetResponseCode(string error)
        {
            if (!String.IsNullOrEmpty(error))
            {
                var responseCodeMatch = Regex.Match(error, @"^(\d+)");
                if (responseCodeMatch.Success)
                {
                    return int.Parse(responseCodeMatch.Groups[1].Value);
                }
            }
            return 0;
        }

        private bool IsWorthRetrying(int statusCode)
        {
            // Retries everything except 4xx client errors, but still retries 408. A code of 0 (no
            // leading number) counts as worth retrying.
            return statusCode < 400 || statusCode >= 500 || statusCode == 408;
        }

        public Task<IWebClient> CompletionTask
        {
            get { return _tcs.Task; }
        }

        public bool IsDone
        {
            // False while a retry delay is pending, even though the previous inner client is
            // already done.
            get { return !_delayHandler.WaitingOnDelay && _webClient.IsDone; }
        }

        public string Error
        {
            get { return _webClient.Error; }
        }

        public ITexture2D Texture
        {
            get { return _webClient.Texture; }
        }

        public ITexture2D NonReadableTexture
        {
            get { return _webClient.NonReadableTexture; }
        }

        public IAudioClip AudioClip
        {
            get { return _webClient.AudioClip; }
        }

        public string Text
        {
            get { return _webClient.Text; }
        }

        public IMovieTexture Movie
        {
            get { return _webClient.Movie; }
        }

        public IAssetBundle AssetBundle
        {
            get { return _webClient.AssetBundle; }
        }

        public byte[] Bytes
        {
            get { return _webClient.Bytes; }
        }

        public float Progress
        {
            get { return _webClient.Progress; }
        }

        public Dictionary<string, string> ResponseHeaders
        {
            get { return _webClient.ResponseHeaders; }
        }

        /// <summary>
        /// Also disposes the injected delay handler, so this instance takes ownership of it.
        /// </summary>
        public void Dispose()
        {
            if (_webClient != null)
            {
                _webClient.Dispose();
                _webClient = null;
            }
            if (_delayHandler != null)
                _delayHandler.Dispose();
        }
    }
}
