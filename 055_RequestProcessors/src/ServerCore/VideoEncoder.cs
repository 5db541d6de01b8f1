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

namespace ServerCore
{
    /// <summary>
    /// Encodes a live frame for a plain HTTP stream: a sound frame as G.711 mu-law bytes (8 kHz mono,
    /// PCMU), through 033's sound encoder; G.711u frames pass as they are. Other sound codecs: null
    /// (the frame is not sent).
    /// </summary>
    public class VideoEncoder
    {
        private readonly Gardalor.Sound.SoundEncoder pcmu =
            new FrameDecoding.SoundEncoderFactory().CreateFrom(new Gardalor.IpDevices.OutputSoundCodecs.G711UOutputSoundCodec());

        public RequestProcessors.ByteSegment Encode(FrameRef frame)
        {
            var sound = frame.FrameWrapper.Frame;
            if (sound is Gardalor.Frames.Sound.RawG711UFrame)
                return new RequestProcessors.ByteSegment(sound.UndecodedRefData.GetPixels());
            var pcm = sound as Gardalor.Frames.Sound.RawPCMFrame;
            if (pcm == null)
                return null;
            var parts = pcmu.Encode(pcm);
            if (parts == null || parts.Length == 0)
                return null;
            return new RequestProcessors.ByteSegment(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, part => part.UndecodedRefData.GetPixels())));
        }
    }
}
