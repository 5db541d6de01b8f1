/*
 * Frame class that holds only data and that IsInterFrame counts as an inter frame.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawMPEG4PFrame : RawMPEG4Frame
    {
        public RawMPEG4PFrame()
        {
        }

        public RawMPEG4PFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
