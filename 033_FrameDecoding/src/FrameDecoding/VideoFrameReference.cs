/*
 * Reference-counted handle on a decoded video frame that exposes its size, format, pixel and raw
 * data. CopyReference increments the frame's pending count before wrapping it, and Dispose gives
 * that count back, so each handle releases only the count it holds.
 */
using System;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Contracts;
namespace FrameDecoding {
    public class VideoFrameReference: IFrameBase, DecodedFrame {
        private DecodedFrameBase frame;
        private volatile bool disposed; //isdisposed

        public VideoFrameReference(DecodedFrameBase vFrame) {
            if(vFrame == null)
                throw new ArgumentNullException(nameof(vFrame));
            frame= vFrame;
        }

        /// <summary>
        /// Release happens only while the frame reports IsEnabled; otherwise the call changes
        /// nothing and the handle stays undisposed, so a later Dispose can still release it.
        /// </summary>
        public void Dispose() {
            if(!disposed) {
                if(frame.IsEnabled) {
                    disposed= true;
                    frame.DecrementPendingCount(1);
                    frame= null;
                }
            }
        }

        public VideoFrameReference CopyReference() {
            frame.IncrementPendingCount(1);
            return new VideoFrameReference(frame);
        }

        /// <summary>
        /// ToFrameReference and CreateReferencedCopy both go through CopyReference, so each returns
        /// a new handle needing its own Dispose.
        /// </summary>
        public DecodedFrame ToFrameReference() {
            return (DecodedFrame)CreateReferencedCopy();
        }

        public IReferencedData CreateReferencedCopy() {
            return CopyReference();
        }

        public DateTime Timestamp() {
            return frame.TimeStamp;
        }

        /// <summary>
        /// Decided from the encoding format alone.
        /// </summary>
        public bool IsEncoded() {
            return EncodingFormatHelper.IsEncoded(frame.EncodingFormat);
        }

        public FrameEncodingFormats EncodingFormat() {
            return frame.EncodingFormat;
        }

        public int Width() {
            return frame.GetWidth();
        }

        public int Height() {
            return frame.GetHeight();
        }

        public byte[] ReadPrimaryData() {
            return frame.GetPixelData();
        }

        public byte[] ReadSecondaryData() {
            return frame.GetRawData();
        }

        public FrameId FrameId() {
            return frame.FrameIdentity;
        }

        public Guid SourceId() {
            return frame.SourceId;
        }

        public BufferContracts.FrameBuffer GetPixelBuffer() {
            return frame.CreateDecodedFrame(true);
        }

        public VideoRequiredTypes RequiredTypes() {
            return frame.SecondaryVideoType;
        }
    }
}
