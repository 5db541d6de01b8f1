/*
 * Subclass of RawMJPEGFrame whose two constructors both set IsNMjpegFrame to true, so the flag
 * marks frames built from this class.
 */
#region usings

using AgentCore;
using System;

#endregion

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawNMJPEGFrame : RawMJPEGFrame
    {
        public RawNMJPEGFrame()
        {
            IsNMjpegFrame = true;
        }

        public RawNMJPEGFrame(IReferencedBytes undecodedRefData)
        {
            IsNMjpegFrame = true;
            UndecodedRefData = undecodedRefData;
        }
    }
}
