/*
 * Checks how the retrying web client reacts to errors from the requests it issues. It gets each
 * request from a factory double that keeps every client it makes, and schedules retries through a
 * delay double that runs an action only when the test calls Run. Each test finishes requests by
 * hand with a chosen error string and asserts the delays asked for, the retry, success and failure
 * events, and which request ends up as the result. The errors tried are a server error, a client
 * error and a timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.Uniject.Implementation;
using Imagine.Common.Tasks;
using Imagine.Interface.Primitives;
using Xunit;

namespace Uniject.Tests
{
    public class WebClientTests
    {
        private readonly Clients _clients = new Clients();
        private readonly Delays _delays = new Delays();
        private readonly List<string> _events = new List<string>();

        private UnityRetryingWebClient Request()
        {
            // The constructor issues the first request at once, so Made[0] exists as soon as this
            // returns.
            var client = new UnityRetryingWebClient(_clients, _delays, "http://game.example/a", null, null, CallFlags.None);
            client.OnRetry += (sender, args) => _events.Add("retry " + args.Error);
            client.OnSuccess += (sender, args) => _events.Add("success");
            client.OnFailure += (sender, args) => _events.Add("failure " + args.Error);
            return client;
        }

        [Fact]
        public void TemporaryFailureIsRetriedAfterADelay()
        {
            var client = Request();

            _clients.Made[0].Finish("503 Service Unavailable");
            // A 503 asks for a 5 second delay, and no event is raised until that delay runs.
            Assert.Equal(new[] { 5f }, _delays.Asked);
            Assert.False(client.IsDone);
            Assert.Empty(_events);
            _delays.Run();
            // The retry event for the first error appears only once the delay has run and the
            // second request exists; a null error counts as success.
            _clients.Made[1].Finish(null);

            Assert.Equal(new[] { "retry 503 Service Unavailable", "success" }, _events);
            // The superseded request is disposed, and the completion result is the request that
            // succeeded.
            Assert.True(_clients.Made[0].Disposed);
            Assert.Same(_clients.Made[1], client.CompletionTask.Result);
            Assert.True(client.IsDone);
            client.Dispose();
            // Disposing the retrying client disposes its delay handler too.
            Assert.True(_delays.Disposed);
        }

        [Fact]
        public void ClientErrorsFailAtOnceButTimeoutsAreRetried()
        {
            var notFound = Request();
            _clients.Made[0].Finish("404 Not Found");
            // A 404 fails at once without asking for a delay.
            Assert.Equal(new[] { "failure 404 Not Found" }, _events);
            Assert.True(notFound.CompletionTask.IsCompleted);

            Request();
            _clients.Made[1].Finish("408 Request Timeout");
            // The only delay asked in this test comes from the 408, so a timeout is retried even
            // though it is a 4xx code.
            Assert.Single(_delays.Asked);
        }

        [Fact]
        public void ThreeServerErrorsGiveUpAfterGrowingDelays()
        {
            var client = Request();
            for (int i = 0; i < 3; i++)
            {
                // After the third error no delay is queued, so this Run does nothing.
                _clients.Made[i].Finish("500 Internal Server Error");
                _delays.Run();
            }

            // The wait doubles between attempts, 5 then 10, and the third failure is final.
            Assert.Equal(new[] { 5f, 10f }, _delays.Asked);
            Assert.Equal("failure 500 Internal Server Error", _events.Last());
            Assert.Same(_clients.Made[2], client.CompletionTask.Result);
        }

        private class Clients : IWebClientFactory
        {
            public readonly List<Client> Made = new List<Client>();

            public IWebClient Create(string url, byte[] postData, Dictionary<string, string> headers, CallFlags callFlags)
            {
                Made.Add(new Client());
                return Made.Last();
            }
        }

        /// <summary>
        /// Holds only one pending action; a new request overwrites any earlier one.
        /// </summary>
        private class Delays : IDelayHandler
        {
            public readonly List<float> Asked = new List<float>();
            public bool Disposed;
            private Action _pending;

            public void EnqueueAction(Action action, float delay)
            {
                Asked.Add(delay);
                _pending = action;
            }

            public bool WaitingOnDelay
            {
                get { return _pending != null; }
            }

            public void Run()
            {
                // The pending action is cleared before it runs, so the action can queue the next
                // delay without losing it.
                var action = _pending;
                _pending = null;
                if (action != null)
                    action();
            }

            public void Dispose() { Disposed = true; }
        }

        private class Client : IWebClient
        {
            private readonly TaskCompletionSource<IWebClient> _done = new TaskCompletionSource<IWebClient>();
            public bool Disposed;

            /// <summary>
            /// Sets the error and the done flag before completing the task, so anything reacting to
            /// completion sees the final state.
            /// </summary>
            public void Finish(string error)
            {
                Error = error;
                IsDone = true;
                _done.SetResult(this);
            }

            public event EventHandler<WebClientArgs> OnStart { add { } remove { } }
            public Task<IWebClient> CompletionTask { get { return _done.Task; } }
            public bool IsDone { get; private set; }
            public string Error { get; private set; }
            public ITexture2D Texture { get { return null; } }
            public ITexture2D NonReadableTexture { get { return null; } }
            public IAudioClip AudioClip { get { return null; } }
            public string Text { get { return null; } }
            public IMovieTexture Movie { get { return null; } }
            public IAssetBundle AssetBundle { get { return null; } }
            public byte[] Bytes { get { return null; } }
            public float Progress { get { return 1f; } }
            public Dictionary<string, string> ResponseHeaders { get { return null; } }
            public void Dispose() { Disposed = true; }
        }
    }
}
