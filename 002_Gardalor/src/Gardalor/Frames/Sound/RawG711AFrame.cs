/*
 * Sound frame whose data constructor fixes the format at 8000 Hz, 16 bits, mono and 64000 bps.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawG711AFrame : RawSoundFrame
    {
        public RawG711AFrame()
        {
        }

        public RawG711AFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = 8000;
            BitsPerSample = 16;
            Channels = 1;
            Bitrate = 64000;
        }

        /// <summary>
        /// Returns the constant 80 for every frame of this class.
        /// </summary>
        public static int Granularity()
        {
            return 80;
        }
    }
}
