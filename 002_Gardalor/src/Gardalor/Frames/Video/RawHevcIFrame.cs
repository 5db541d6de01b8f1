/*
 * Hevc frame with an extra SpecInitData byte array passed alongside the data; IsInterFrame does
 * not list this class, so it returns false.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawHevcIFrame : RawHevcFrame
    {
        public byte[] SpecInitData;

        public RawHevcIFrame()
        {
        }

        public RawHevcIFrame(IReferencedBytes refBytes, byte[] specInitData)
        {
            UndecodedRefData = refBytes;
            SpecInitData = specInitData;
        }
    }
}
