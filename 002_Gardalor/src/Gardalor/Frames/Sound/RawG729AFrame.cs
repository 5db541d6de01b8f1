/*
 * Sound frame whose data constructor fixes 8000 Hz, 16 bits, mono and a bitrate of 8000.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawG729AFrame : RawSoundFrame
    {
        public RawG729AFrame()
        {
        }

        public RawG729AFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = 8000;
            BitsPerSample = 16;
            Channels = 1;
            Bitrate = 8000;
        }

        /// <summary>
        /// Returns the constant 10 for every frame of this class.
        /// </summary>
        public static int Granularity()
        {
            return 10;
        }
    }
}
