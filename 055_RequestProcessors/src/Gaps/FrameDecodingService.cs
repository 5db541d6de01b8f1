using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    public class FrameDecodingService
    {
        public bool SoundFifoSize { get; set; }

        /// <summary>The encoder a live HTTP stream sends its sound frames with.</summary>
        public VideoEncoder CreateEncoder() => new VideoEncoder();
    }
}
