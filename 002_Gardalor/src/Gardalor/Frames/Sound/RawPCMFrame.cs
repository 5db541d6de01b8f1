/*
 * Uncompressed sound frame with a caller-given format and bit order, while Bitrate stays 0.
 * GetDurationSeconds derives its value from this frame's byte count, channels, bit depth and rate.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawPCMFrame : RawSoundFrame
    {
        public GBitOrder BitOrder { get; set; }

        public RawPCMFrame()
        {
        }

        public RawPCMFrame(IReferencedBytes refBytes, int samplesrate, int bitspersample, int channels, GBitOrder bitorder)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitspersample;
            Channels = channels;
            BitOrder = bitorder;
        }
    }
}
