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
    /// <summary>Asks for the server's logs, sent back as a zip file in packets.</summary>
    [Serializable]
    public class GetLogsRequest : ServerRequest
    {
        public enum Status
        {
            InProcess,
            Done,
            Error
        }

        /// <summary>One piece of the zip file: its offset, whether it is the last, and its bytes.</summary>
        [Serializable]
        public class Packet
        {
            public Packet(long offset, bool isLast, byte[] data)
            {
                Offset = offset;
                IsLast = isLast;
                Data = data;
            }

            public long Offset { get; }
            public bool IsLast { get; }
            public byte[] Data { get; }
        }
    }
}
