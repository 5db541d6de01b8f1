/*
 * Frame class that holds only data and that IsInterFrame counts as an inter frame.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawHevcPFrame : RawHevcFrame
    {
        public RawHevcPFrame()
        {
        }

        public RawHevcPFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
