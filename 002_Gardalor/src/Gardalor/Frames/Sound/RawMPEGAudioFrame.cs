/*
 * Sound frame that holds only data; every format field, including Bitrate, stays 0.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawMPEGAudioFrame : RawSoundFrame
    {
        public RawMPEGAudioFrame()
        {
        }

        public RawMPEGAudioFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
