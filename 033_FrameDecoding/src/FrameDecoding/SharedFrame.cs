/*
 * Decoded video frame built from a FrameRenderInfo header and a referenced shared-memory frame.
 * Every SharedFrame takes its own referenced copy of the frame it is given. Clone, Snapshot,
 * AsFrameSource and CreateReferencedCopy therefore each return an independent SharedFrame that
 * must be disposed on its own, and Dispose releases only that copy. Pixel access opens the frame
 * data for one call only: TryVisit hands the pointer to a sink, and ToBitmap copies the pixels,
 * converting UYVY to BGR32, into a new Bitmap that outlives the shared buffer.
 */
using Gardalor;
using Gardalor.DecodingProviding;
using BufferContracts;
using Contracts;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SupportServices;

namespace FrameDecoding
{
    partial class SharedFrame : IFrameSource, IFrameClone, DecodedVideoFrameInfo, DecodedFrame, IReferencedData, IDisposable
    {
        private readonly IReferencedFrame _slot;

        /// <summary>
        /// Source of the size, pixel format and geometry properties below; the identity fields are
        /// copied out of it at construction.
        /// </summary>
        private FrameRenderInfo _header;

        private readonly Guid _frameId;
        private readonly DateTime _timestamp;
        private readonly bool _isCompressed;
        private readonly FrameEncodingFormats _encodingFormat;

        public Guid FrameId => _frameId;

        public DateTime Timestamp => _timestamp;

        public bool IsCompressed => _isCompressed;

        public FrameEncodingFormats EncodingFormat => _encodingFormat;

        public int Width => _header.Width;

        public int Height => _header.Height;

        public DateTime CaptureTime => _header.CaptureTime;

        public McPixelFormats PixelFormat => _header.PixelFormat;

        /// <summary>
        /// Mirroring, brightness, contrast and partial state are fixed: not mirrored, zero, and
        /// complete.
        /// </summary>
        public bool IsMirrored => false;

        public double Brightness => 0d;

        public double Contrast => 0d;

        public int OffsetX => _header.OffsetX;

        public int OffsetY => _header.OffsetY;

        public VideoRequiredTypes PrimaryVideoType => _header.PrimaryVideoType;

        public VideoRequiredTypes SecondaryVideoType => _header.SecondaryVideoType;

        public int RotationAngle => _header.RotationAngle;

        public int ZoomLevel => _header.ZoomLevel;

        public int QualityLevel => _header.QualityLevel;

        public bool IsPartial => false;

        public SharedFrame(FrameRenderInfo header, IReferencedFrame slot)
        {
            _frameId = header.FrameId;
            _timestamp = header.Timestamp;
            _isCompressed = header.IsCompressed;
            _encodingFormat = header.EncodingFormat;
            _header = header;
            // The copy is owned here, so the caller may dispose the frame it passed in without
            // affecting this one.
            _slot = (IReferencedFrame)slot.CreateReferencedCopy();
        }

        public NativeBufferBase OpenSharedBuffer()
        {
            // Callers dispose the returned buffer, as TryVisit and ToBitmap do with using.
            return _slot.GetFrameData();
        }

        public IFrameClone Clone()
        {
            return CreateReferencedSlotCopy();
        }

        public bool TryVisit(IFrameSink sink)
        {
            try
            {
                // The buffer is disposed once the sink returns, so the sink must not keep the
                // pointer.
                using (var buffer = OpenSharedBuffer())
                {
                    return sink
                        .Consume(
                            Timestamp,
                            Width,
                            Height,
                            RotationAngle,
                            PixelFormat,
                            buffer.Pointer);
                }
            }
            catch (SharedMemoryAccessException)
            {
                // A failed shared-memory access reports the frame as not visited instead of
                // throwing.
                return false;
            }
        }

        public IFrameClone Accept(IFrameVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public IReferencedData CreateReferencedCopy()
        {
            return CreateReferencedSlotCopy();
        }

        public void Dispose()
        {
            _slot.Dispose();
        }

        public DecodedVideoFrameInfo Snapshot()
        {
            return CreateReferencedSlotCopy();
        }

        public unsafe Bitmap ToBitmap()
        {
            var destSlotDataPixelFormat = new FrameSize(Width, Height);
            var realPixelFormat = PixelFormat;
            var srcSlotDataPixelFormat = new FrameSize(Width, Height);
            // Only UYVY is converted, to BGR32; every other format is copied as is.
            var destPixelFormat = realPixelFormat == McPixelFormats.mcUYVY
                    ? McPixelFormats.mcBGR32
                    : realPixelFormat
                ;

            using (var slot = OpenSharedBuffer())
            {
                var pinnedDestBytesArray = default(GCHandle);
                try
                {
                    IntPtr destScan0;
                    int destBytes;

                    if (destPixelFormat == realPixelFormat)
                    {
                        // Same format: the bitmap is filled straight from the shared buffer, for
                        // the buffer's full length.
                        destScan0 = slot.Pointer;
                        destBytes = slot.Length;
                    }
                    else
                    {
                        var destStride = ImageMath.ImageMath.GetStride(Width, PixelFormatInfo.GetPixelSize(destPixelFormat));
                        // Example: a stride of 2560 bytes and a height of 480 give a 1228800-byte
                        // array.
                        var destBytesArray = new byte[destStride * Height];
                        destBytes = destBytesArray.Length;
                        // Pinned so the converter can write through a raw pointer without the
                        // array moving; it is freed in the finally below.
                        pinnedDestBytesArray = GCHandle.Alloc(destBytesArray, GCHandleType.Pinned);
                        destScan0 = pinnedDestBytesArray.AddrOfPinnedObject();

                        using (var converter = new PixelConverter(false))
                        {
                            converter.Convert(
                                slot.Pointer,
                                srcSlotDataPixelFormat,
                                realPixelFormat,

                                destScan0,
                                destSlotDataPixelFormat,
                                destPixelFormat);
                        }
                    }

                    var destBitmapPixelFormat = PixelFormatInfo.ToPixelFormat(destPixelFormat);

                    var destBitmap = new Bitmap(Width, Height, destBitmapPixelFormat);
                    var data = destBitmap.LockBits(
                        new Rectangle(0, 0, Width, Height),
                        ImageLockMode.WriteOnly,
                        destBitmapPixelFormat);

                    // Copies the whole image as one block of destBytes bytes into the locked
                    // bitmap memory.
                    Buffer.MemoryCopy((void*)destScan0, (void*)data.Scan0, destBytes, destBytes);

                    destBitmap.UnlockBits(data);


                    // The bitmap owns its pixels, so it stays valid after the shared buffer is
                    // disposed on leaving the using.
                    return destBitmap;
                }
                finally
                {
                    // Only the conversion path allocates the handle; this check skips Free on the
                    // direct path.
                    if (pinnedDestBytesArray.IsAllocated)
                    {
                        pinnedDestBytesArray.Free();
                    }
                }
            }
        }

        public IFrameSource AsFrameSource()
        {
            return CreateReferencedSlotCopy();
        }

        private SharedFrame CreateReferencedSlotCopy()
        {
            // Passes the same header and the current slot, which the new frame's constructor
            // copies into its own reference.
            return new SharedFrame(_header, _slot);
        }
    }
}
