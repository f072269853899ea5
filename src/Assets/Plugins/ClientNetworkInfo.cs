/*
 * Two implementations of IClientNetworkInfo, each holding twelve integer network and timing
 * metrics. ClientNetworkInfo stores its values per instance. StaticClientNetworkInfo keeps no
 * values of its own and forwards every property to one ClientNetworkInfo held in a static field.
 * That field is created lazily, so every StaticClientNetworkInfo object reads and writes the same
 * shared values.
 */
using System;
using Imagine.Interface.Framework;

namespace Assets.Plugins
{
    /// <summary>
    /// Plain value holder; each property reads 0 until it is set.
    /// </summary>
    public class ClientNetworkInfo : IClientNetworkInfo
    {
        public Int32 WebGlJavascriptDownloadTime { get; set; }
        public Int32 TotalClientDownloadTime { get; set; }
        public Int32 ApproximateThroughput { get; set; }
        public Int32 MediaServerLatency { get; set; }
        public Int32 GetNextActivityRoundTripTime { get; set; }
        public Int32 ActivityCompletedRoundTripTime { get; set; }
        public Int32 ManagerRoundTripTime { get; set; }
        public Int32 LoggerRoundTripTime { get; set; }
        public Int32 LastActivityLoadTime { get; set; }
        public Int32 PendingRecordingUploads { get; set; }
        public Int32 NumberMediaRetries { get; set; }
        public Int32 NumberServerRetries { get; set; }
    }

    public class StaticClientNetworkInfo : IClientNetworkInfo
    {
        /// <summary>
        /// Shared by all StaticClientNetworkInfo instances for as long as the application runs.
        /// </summary>
        private static ClientNetworkInfo _networkInfo;

        ClientNetworkInfo Instance
        {
            get
            {
                // The first get or set of any property creates the shared object, so a read that
                // comes before any write returns 0.
                if (_networkInfo == null)
                {
                    _networkInfo = new ClientNetworkInfo();
                }

                return _networkInfo;
            }
        }
        
        /// <summary>
        /// For example, if one StaticClientNetworkInfo sets this to 250, a separately created
        /// instance then reads 250.
        /// </summary>
        public Int32 WebGlJavascriptDownloadTime { get { return Instance.WebGlJavascriptDownloadTime; } set { Instance.WebGlJavascriptDownloadTime = value; } }
        public Int32 TotalClientDownloadTime { get { return Instance.TotalClientDownloadTime; } set { Instance.TotalClientDownloadTime = value; } }
        public Int32 ApproximateThroughput { get { return Instance.ApproximateThroughput; } set { Instance.ApproximateThroughput = value; } }
        public Int32 MediaServerLatency { get { return Instance.MediaServerLatency; } set { Instance.MediaServerLatency = value; } }
        public Int32 GetNextActivityRoundTripTime { get { return Instance.GetNextActivityRoundTripTime; } set { Instance.GetNextActivityRoundTripTime = value; } }
        public Int32 ActivityCompletedRoundTripTime { get { return Instance.ActivityCompletedRoundTripTime; } set { Instance.ActivityCompletedRoundTripTime = value; } }
        public Int32 ManagerRoundTripTime { get { return Instance.ManagerRoundTripTime; } set { Instance.ManagerRoundTripTime = value; } }
        public Int32 LoggerRoundTripTime { get { return Instance.LoggerRoundTripTime; } set { Instance.LoggerRoundTripTime = value; } }
        public Int32 LastActivityLoadTime { get { return Instance.LastActivityLoadTime; } set { Instance.LastActivityLoadTime = value; } }
        public Int32 PendingRecordingUploads { get { return Instance.PendingRecordingUploads; } set { Instance.PendingRecordingUploads = value; } }
        public Int32 NumberMediaRetries { get { return Instance.NumberMediaRetries; } set { Instance.NumberMediaRetries = value; } }
        public Int32 NumberServerRetries { get { return Instance.NumberServerRetries; } set { Instance.NumberServerRetries = value; } }
    }
}
