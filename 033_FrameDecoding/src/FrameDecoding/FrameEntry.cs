/*
 * Pairs a frame identifier with the decoder core that carries its payload, as a plain value type.
 */
using System;

namespace FrameDecoding
{
    internal struct FrameEntry
    {
        public Gardalor.RealTimeFrameProviding.FrameId Id;
        public FrameDecoderCore Payload;
    }
}
