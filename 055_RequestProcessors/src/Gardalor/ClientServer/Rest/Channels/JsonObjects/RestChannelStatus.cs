/*
 * Reports a channel's stream rates and status, filled by ChannelStatusBuilder from the statistics
 * that CameraStatisticsCalculator computes.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;
    using System.Collections.Generic;

    using Logging;

    using RequestProcessors;

    [Serializable, ClientData]
    class RestChannelStatus
    {
        public Guid Id;

        public string Name;

        [Obsolete("Используйте StreamsStatuses")]
        public bool AltEnabled;

        /// <summary>
        /// The obsolete receive rates are the Main and Alternative entries that StreamsStatuses
        /// also lists per stream type.
        /// </summary>
        [Obsolete("Используйте StreamsStatuses")]
        public double ReceiveVideoMbps;

        [Obsolete("Используйте StreamsStatuses")]
        public double ReceiveAltVideoMbps;

        public IEnumerable<StreamSensitivitySetting> StreamsStatuses;

        public double WriteVideoMbps;

        public string Status;
    }
}
