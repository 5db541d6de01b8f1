/*
 * Frame class that holds only data and that IsInterFrame counts as an inter frame.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawHevcBFrame : RawHevcFrame
    {
        public RawHevcBFrame()
        {
        }

        public RawHevcBFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
