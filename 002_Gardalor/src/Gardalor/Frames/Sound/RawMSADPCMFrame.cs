/*
 * Sound frame with a caller-given rate, bit depth and channel count; Bitrate is never set and
 * stays 0.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawMSADPCMFrame : RawSoundFrame
    {
        public RawMSADPCMFrame()
        {
        }

        /// <summary>
        /// Shortcut that chains to the full constructor with 8000 Hz, 16 bits and one channel.
        /// </summary>
        public RawMSADPCMFrame(IReferencedBytes refBytes)
            : this(refBytes, 8000, 16, 1)
        {
        }

        public RawMSADPCMFrame(IReferencedBytes refBytes, int samplesrate, int bitsPerSample, int channels)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitsPerSample;
            Channels = channels;
        }
    }
}
