using System;
using Agatha.Common;

namespace Uniject
{
    /// <summary>
    /// Event arguments specific to retry processes
    /// </summary>
    public class NetworkRetryEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkRetryEventArgs" /> class.
        /// </summary>
        /// <param name="lastRequestStartTime">The time that the last request associated with this retry began.</param>
        /// <param name="originalRequestStartTime">The time that the original request associated with this retry began.</param>
        public NetworkRetryEventArgs(DateTime lastRequestStartTime, DateTime originalRequestStartTime)
        { 
            LastRequestStartTime = lastRequestStartTime;
            OriginalRequestStartTime = originalRequestStartTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkRetryEventArgs" /> class.
        /// </summary>
        /// <param name="lastRequestStartTime">The time that the last request associated with this retry began.</param>
        /// <param name="originalRequestStartTime">The time that the original request associated with this retry began.</param>
        /// <param name="errorEventArgs">The error event arguments associated with this retry.</param>
        /// <param name="requestPaused">if set to <c>true</c> [request paused].</param>
        public NetworkRetryEventArgs(DateTime lastRequestStartTime, DateTime originalRequestStartTime, OnErrorEventArgs errorEventArgs, bool requestPaused)
        {
            LastRequestStartTime = lastRequestStartTime;
            OriginalRequestStartTime = originalRequestStartTime;
            ErrorEventArgs = errorEventArgs;
            RequestPaused = requestPaused;
        }

        /// <summary>
        /// Gets the error event args that led to this event being raised.
        /// </summary>
        public OnErrorEventArgs ErrorEventArgs
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the time that the last request associated with this retry began.
        /// </summary>
        public DateTime LastRequestStartTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the time that the original request associated with this retry began.
        /// </summary>
        public DateTime OriginalRequestStartTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the request was paused.
        /// </summary>
        public bool RequestPaused
        {
            get;
            private set;
        }
    }
}
