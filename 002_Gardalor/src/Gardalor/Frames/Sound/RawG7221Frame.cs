/*
 * Sound frame at 16 bits mono, with a caller-given sample rate and a required positive bitrate.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawG7221Frame : RawSoundFrame
    {
        public RawG7221Frame()
        {
        }

        public RawG7221Frame(IReferencedBytes refBytes, int samplesrate, int bitrate)
        {
            // A zero or negative bitrate throws before any field is set.
            if (bitrate <= 0)
            {
                throw new ArgumentException("Must be greater than zero", "bitrate");
            }
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = 16;
            Channels = 1;
            Bitrate = bitrate;
        }

        public static int Granularity(int bitrate)
        {
            // With integer math, 24000 gives 24000/50/8 = 60 and 32000 gives 80.
            return bitrate / 50 / 8;
        }
    }
}
