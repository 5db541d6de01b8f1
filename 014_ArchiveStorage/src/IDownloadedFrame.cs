using System;
using Gardalor.Archiving.ExternalSync;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
    /// <summary>
    /// Downloaded frame.
    /// </summary>
    internal interface IDownloadedFrame
    {
        /// <summary>
        /// Download state
        /// </summary>
        DownloadedState DownloadState { get; }

        /// <summary>
        /// Range
        /// </summary>
        ITimeRange Range { get; }

        /// <summary>
        /// Download time
        /// </summary>
        DateTime GetDownloadTime();

        /// <summary>
        /// Process the raw frame
        /// </summary>
        void ProcessRawFrame(RawFrameWrapper frame);
    }
}
