/*
 * Variant of the fixed-format frame in which the caller picks the sample rate and channel count,
 * while 16 bits and 64000 bps stay fixed.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawG711AFrameEx : RawSoundFrame
    {
        public RawG711AFrameEx()
        {
        }

        /// <summary>
        /// The two-argument form chains to the full constructor with one channel.
        /// </summary>
        public RawG711AFrameEx(IReferencedBytes refBytes, int samplesRate)
            : this(refBytes, samplesRate, 1)
        {
        }

        public RawG711AFrameEx(IReferencedBytes refBytes, int samplesRate, int channels)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesRate;
            BitsPerSample = 16;
            Channels = channels;
            Bitrate = 64000;
        }

        public static int Granularity()
        {
            return 80;
        }
    }
}
