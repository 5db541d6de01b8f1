/*
 * Frame class that holds only data and that IsInterFrame treats as an inter frame.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawH264BFrame : RawH264Frame
    {
        public RawH264BFrame()
        {
        }

        public RawH264BFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
