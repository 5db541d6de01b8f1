/*
 * Frame that holds undecoded data plus an IsNMjpegFrame flag, which stays false unless a subclass
 * such as RawNMJPEGFrame sets it; IsInterFrame does not list this class.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    [Serializable, TrustedSerializable]
    public class RawMJPEGFrame : RawVideoFrame
    {
        private bool _isNMjpegFrame;
        public bool IsNMjpegFrame
        {
            get
            {
                return _isNMjpegFrame;
            }
            set
            {
                _isNMjpegFrame = value;
            }
        }

        public RawMJPEGFrame()
        {
        }

        public RawMJPEGFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }
    }
}
