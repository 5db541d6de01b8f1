/*
 * Sound frame whose data constructor fixes 8000 Hz, 16 bits and mono and sets Bitrate to 0; this
 * class has no Granularity method.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawGSMAMRFrame : RawSoundFrame
    {
        public RawGSMAMRFrame()
        {
        }

        public RawGSMAMRFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = 8000;
            BitsPerSample = 16;
            Channels = 1;
            Bitrate = 0;
        }
    }
}
