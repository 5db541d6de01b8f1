/*
 * Plain MJPEG video frame; IsNMjpegFrame lets code tell RawNMJPEGFrame instances apart, and the
 * buffer constructor sets it false explicitly.
 */
using System;

namespace Gardalor.Frames.Video {
    /// <summary>
    /// Кадры кодека MJPEG.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawMJPEGFrame : RawVideoFrame {
        public bool IsNMjpegFrame { get; set; }
        public RawMJPEGFrame() { }
        public RawMJPEGFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
            IsNMjpegFrame = false;
        }
    }
}
