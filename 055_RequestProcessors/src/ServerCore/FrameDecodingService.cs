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
        /// <summary>The encoders of the codecs a camera's speaker takes (033's factory).</summary>
        public Gardalor.Sound.ISoundEncoderFabric SoundFifoSize { get; } = new FrameDecoding.SoundEncoderFactory();

        /// <summary>The encoder a live HTTP stream sends its sound frames with.</summary>
        public VideoEncoder CreateEncoder() => new VideoEncoder();
    }
}
