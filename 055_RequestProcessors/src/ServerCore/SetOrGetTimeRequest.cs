using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using ServerCore;

namespace ServerCore
{
    /// <summary>Reads the server's clock, or sets it (SetTimeInUtcTicks) and reads it back.</summary>
    [Serializable]
    public class SetOrGetTimeRequest : ServerRequest
    {
        public SetOrGetTimeAction Action { get; set; }
        public long SetTimeInUtcTicks { get; set; }

        public enum SetOrGetTimeAction
        {
            GetMcTime,
            SetMcTime
        }

        /// <summary>The server's clock: UTC ticks, daylight saving and offset from UTC.</summary>
        [Serializable]
        public class McTimeStatus
        {
            public long UtcTicks { get; set; }
            public bool IsDaylightSavingTime { get; set; }
            public TimeSpan UtcOffset { get; set; }
        }
    }
}
