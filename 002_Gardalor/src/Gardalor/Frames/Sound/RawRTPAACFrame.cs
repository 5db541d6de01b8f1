/*
 * Sound frame that carries four integer stream parameters as public fields, plus a bitrate.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawRTPAACFrame : RawSoundFrame
    {
        public int Config;
        public int IndexDeltaLength;
        public int IndexLength;
        public int SizeLength;
        public RawRTPAACFrame() { }

        /// <summary>
        /// Bitrate is the only shared format field set here; sample rate, bit depth and channels
        /// stay 0.
        /// </summary>
        public RawRTPAACFrame(IReferencedBytes refBytes, int config, int indexDeltaLength, int indexLength, int sizeLength, int bitrate)
        {
            UndecodedRefData = refBytes;
            Config = config;
            IndexDeltaLength = indexDeltaLength;
            IndexLength = indexLength;
            SizeLength = sizeLength;
            Bitrate = bitrate;
        }
    }
}
