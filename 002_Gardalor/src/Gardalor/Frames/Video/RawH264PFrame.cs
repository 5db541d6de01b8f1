/*
 * Frame class that holds only data and that IsInterFrame counts as an inter frame.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawH264PFrame : RawH264Frame
    {
        public RawH264PFrame()
        {
        }

        public RawH264PFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
