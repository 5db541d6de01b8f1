/*
 * Holds one frame's buffer together with its sizes, stride, index, timing, channel and format
 * metadata, and exposes each through a getter so the object can serve as a decoded frame, as frame
 * info and as a reusable frame. Every copy method funnels into Clone, which builds a new instance
 * from the same field values, so copies share the same data array rather than duplicating bytes.
 * Dispose only sets a flag and frees nothing.
 */
using Gardalor;
using Gardalor.RealTimeFrameProviding;

using System;

using Contracts;

namespace FrameDecoding {
    partial class EncodedFrame : DecodedVideoFrame, DecodedVideoFrameInfo, DecodedFrame {
        readonly byte[] data;
        public byte[] Data() => data;
        readonly FrameEncodingFormats encodingFormat;
        public FrameEncodingFormats EncodingFormat() => encodingFormat;
        readonly VideoRequiredTypes requiredTypes;
        public VideoRequiredTypes RequiredTypes() => requiredTypes;
        readonly VideoRequiredTypes optionalTypes;
        public VideoRequiredTypes OptionalTypes() => optionalTypes;
        /// <summary>
        /// These are fixed answers: whatever its data holds, the frame reports itself as not
        /// encoded and not dropped, with zero brightness and zero contrast.
        /// </summary>
        public bool IsEncoded() => false;
        public double Brightness() => 0;
        public double Contrast() => 0;
        readonly int width;
        public int Width() => width;
        readonly int height;
        public int Height() => height;
        readonly int decodedWidth;
        public int DecodedWidth() => decodedWidth;
        readonly int decodedHeight;
        public int DecodedHeight() => decodedHeight;
        readonly int dataSize;
        public int DataSize() => dataSize;
        readonly int stride;
        public int Stride() => stride;
        readonly int frameIndex;
        public int FrameIndex() => frameIndex;
        readonly McPixelFormats pixelFormat;
        public McPixelFormats PixelFormat() => pixelFormat;
        readonly Guid channelId;
        public Guid ChannelId() => channelId;
        readonly DateTime captureTime;
        public DateTime CaptureTime() => captureTime;
        public bool IsDropped() => false;
        readonly DateTime receiveTime;
        public DateTime ReceiveTime() => receiveTime;
        volatile bool disposed;

        public EncodedFrame(int decodedWidth, int decodedHeight, byte[] data, int dataSize, int stride
        , int frameIndex, DateTime captureTime, DateTime receiveTime, Guid channelId, McPixelFormats pixelFormat, int width, int height
        , FrameEncodingFormats encodingFormat, VideoRequiredTypes requiredTypes, VideoRequiredTypes optionalTypes
        ) {
            this.decodedWidth = decodedWidth;
            this.decodedHeight = decodedHeight;
            this.data = data;
            this.dataSize = dataSize;
            this.stride = stride;
            this.frameIndex = frameIndex;
            this.captureTime = captureTime;
            this.receiveTime = receiveTime;
            this.channelId = channelId;
            this.pixelFormat = pixelFormat;
            this.width = width;
            this.height = height;
            this.encodingFormat = encodingFormat;
            this.requiredTypes = requiredTypes;
            this.optionalTypes = optionalTypes;
        }
        /// <summary>
        /// Repeated calls do nothing, and because each clone carries its own flag, disposing one
        /// instance leaves its copies untouched.
        /// </summary>
        public void Dispose() {
            if (disposed) return;
            disposed = true;
        }
        /// <summary>
        /// Passes the same array reference, so writes through one frame's Data() are visible in
        /// every clone.
        /// </summary>
        public DecodedVideoFrame Clone()
        => new EncodedFrame(DecodedWidth(), DecodedHeight(), Data(), DataSize(), Stride(), FrameIndex(), CaptureTime(), ReceiveTime(), ChannelId()
        , PixelFormat(), Width(), Height(), EncodingFormat(), RequiredTypes(), OptionalTypes());

        public DecodedVideoFrameInfo CloneAsFrameInfo() => Clone();
        public IReferencedData CreateReferencedCopy() => Clone();
        /// <summary>
        /// The cast cannot fail here, because CreateReferencedCopy always returns an EncodedFrame,
        /// which implements DecodedFrame.
        /// </summary>
        public DecodedFrame AsReusableFrame() => (DecodedFrame)CreateReferencedCopy();
    }
}
