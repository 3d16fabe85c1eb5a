using System;

namespace PritaRel.Domain.Application.Options
{
    /// <summary>
    /// Settings of the "Application" configuration section.
    /// </summary>
    public class ApplicationOptions
    {
        public DatabaseOption DatabaseOption { get; set; }

        /// <summary>
        /// When set, replaces the address of the federation web service chosen by the licence
        /// culture.
        /// </summary>
        public Uri OverrideApiBaseUrl { get; set; }

        /// <summary>
        /// Reports the duration of reporting data calls to the profiler hub.
        /// </summary>
        public bool ReportingProfiler { get; set; }

        public int AutoSendResultsMinuteInterval { get; set; }

        public int SendPhotoFinishMinuteInterval { get; set; }

        public int SendPhotoFinishMaximumImageHeight { get; set; }

        public int SendPhotoFinishMaximumImageWidth { get; set; }

        /// <summary>
        /// JPEG quality of the photo-finish images sent, 1 to 100.
        /// </summary>
        public int SendPhotoFinishImageQuality { get; set; }

        /// <summary>
        /// Address the application info is broadcast to over UDP.
        /// </summary>
        public string BroadcastAddress { get; set; }
    }
}
