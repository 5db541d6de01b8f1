/*
 * Frame class that holds only data and that IsInterFrame counts as an inter frame.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawMxPegPFrame : RawMxPegFrame
    {
        public RawMxPegPFrame()
        {
        }

        public RawMxPegPFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
