/*
 * Frame class that holds only data; IsInterFrame does not list it, so it returns false.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawMxPegIFrame : RawMxPegFrame
    {
        public RawMxPegIFrame()
        {
        }

        public RawMxPegIFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
