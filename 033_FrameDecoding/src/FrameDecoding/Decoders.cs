/*
 * Wraps two H.264 decoders behind VideoDecoderBase2 and adds static helpers that turn decoded or
 * JPEG pixel data into BGR or planar 4:4:4 buffers. FfmpegH264Decoder forwards each call to one
 * FfmpegVideoDecoder2. IppH264Decoder owns four native handles: Init creates them, Decode_B uses
 * them, and FreeUnmanaged releases them, with Init and FreeUnmanaged sharing one lock. Init must
 * succeed before decoding, and calling it again rebuilds the native state. The FrameConverter
 * helpers size the target buffer with EnsureBufferSize and record the result in the
 * VideoConversionRequest; most planar expansions check buffer lengths before their unsafe pointer
 * writes.
 */
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.PlatformInvoke;
using Gardalor.PlatformInvoke.FFmpeg;
using System;

namespace FrameDecoding
{
    /// <summary>
    /// H.264 decoder that adds no logic of its own: every member passes straight through to one
    /// FfmpegVideoDecoder2 built for AV_CODEC_ID_H264.
    /// </summary>
    class FfmpegH264Decoder : VideoDecoderBase2
    , IDisposable
    {
        /// <summary>
        /// The single inner decoder; it is created once in the constructor and never replaced, so
        /// initialization state and native resources all live there.
        /// </summary>
        private readonly FfmpegVideoDecoder2 decoder;
        public override Byte[] SpecInitData => decoder.GetSpecInitData();
        public override Boolean IsInitialized() => decoder.IsInitialized();
        public FfmpegH264Decoder(McPixelFormats pixelFormat
        , IppScaleQuality scaleQuality
        , BufferContracts.FrameSize frameSize)
        {
            // Only the three BGR-family formats are accepted, so a request for any other output
            // format fails here before any native decoder is created.
            if (pixelFormat != McPixelFormats.BGR && pixelFormat != McPixelFormats.BGRx && pixelFormat != McPixelFormats.BGRa)
            {
                throw new ArgumentException(String.Format("use pixel formats: {0} or {1} or {2}",
                    McPixelFormats.BGR, McPixelFormats.BGRx, McPixelFormats.BGRa));
            }
            decoder = new FfmpegVideoDecoder2(FFmpegCodecId.AV_CODEC_ID_H264, pixelFormat, scaleQuality, frameSize);
        }
        public override Int32 Init(Byte[] p)
        {
            return decoder.Init(p);
        }
        /// <summary>
        /// Decode_A, Decode_C and Decode_B all make the same forwarded call, so the three entry
        /// points behave identically for this class.
        /// </summary>
        public override DecodeStatus Decode_A(EncodedVideoFrame frame, VideoDecodingParams decodingParams, ref VideoConversionRequest request)
        {
            return decoder.Decode(frame, decodingParams, ref request);
        }
        public override DecodeStatus Decode_C(EncodedVideoFrame frame, VideoDecodingParams decodingParams, ref VideoConversionRequest request)
        {
            return decoder.Decode(frame, decodingParams, ref request);
        }
        public override DecodeStatus Decode_B(EncodedVideoFrame rawUndecodedVideoData, VideoDecodingParams videoDataDecodingParams, ref VideoConversionRequest decodedVideoData)
        {
            return decoder.Decode(rawUndecodedVideoData, videoDataDecodingParams, ref decodedVideoData);
        }
        /// <summary>
        /// Always asks the inner decoder for BGRa output, whatever pixel format the constructor was
        /// given.
        /// </summary>
        public override Boolean TryCopyDecodedFrame(ref Byte[] buffer, ref Int32 length, BufferContracts.FrameSize frameSize)
        {
            return decoder.TryCopyDecodedFrame(ref buffer, ref length, frameSize, McPixelFormats.BGRa);
        }
        /// <summary>
        /// Releases only the inner decoder's native state, while Dispose below disposes the inner
        /// decoder object itself.
        /// </summary>
        public override void FreeUnmanaged()
        {
            decoder.ReleaseNativeDecoder();
        }
        public void Dispose()
        {
            decoder.Dispose();
        }
    }

    /// <summary>
    /// H.264 decoder driven through H264Native with four opaque handles; the object starts
    /// uninitialized and stays unusable for decoding until Init returns 0.
    /// </summary>
    class IppH264Decoder : VideoDecoderBase2,
        IDisposable
    {
        /// <summary>
        /// Passed to the native initializer on every Init, so a new deinterlacing choice needs a
        /// new instance.
        /// </summary>
        private readonly IppDeinterlacingMethod deinterlacingMethod;

        /// <summary>
        /// Set only after a successful native init and cleared by FreeUnmanaged; it also decides
        /// whether FreeUnmanaged calls the native free at all.
        /// </summary>
        private Boolean initialized;
        public override Boolean IsInitialized() => initialized;
        /// <summary>
        /// Holds the last data passed to Init, stored even when that Init fails.
        /// </summary>
        private Byte[] specInitData;
        public override Byte[] SpecInitData => specInitData;

        /// <summary>
        /// Derived from the aligned frame size in Init: luma is AlignedWidth times AlignedHeight
        /// and each chroma plane is a quarter of that.
        /// </summary>
        private Int32 lumaPlaneSize;
        private Int32 chromaPlaneSize;

        public IppH264Decoder(IppDeinterlacingMethod deinterlacing = IppDeinterlacingMethod.None)
        {
            deinterlacingMethod = deinterlacing;
            // This decoder reports BGR as its output format from construction on.
            OutputPixelFormat = McPixelFormats.BGR;
        }

        /// <summary>
        /// The four handles are created together and freed together; they are valid only while
        /// initialized is true.
        /// </summary>
        private IntPtr decoderHandle = IntPtr.Zero;
        private IntPtr frameInfoHandle = IntPtr.Zero;
        private IntPtr bufferHandle = IntPtr.Zero;
        private IntPtr outputHandle = IntPtr.Zero;
        private Boolean disposed;
        /// <summary>
        /// Guards Init and FreeUnmanaged. Monitor locks are reentrant, so the FreeUnmanaged call
        /// inside Init's lock does not deadlock.
        /// </summary>
        private readonly Object syncRoot = new Object();
        public override unsafe Int32 Init(Byte[] p)
        {
            lock (syncRoot)
            {
                specInitData = p;
                // Frees any earlier native decoder first, so Init can be called again to
                // reinitialize without leaking the old handles.
                FreeUnmanaged();
                // The native call writes into locals, and the fields are replaced only on success;
                // after a failure they keep whatever FreeUnmanaged left and initialized stays
                // false.
                IntPtr newDecoderHandle = IntPtr.Zero;
                IntPtr newFrameInfoHandle = IntPtr.Zero;
                IntPtr newBufferHandle = IntPtr.Zero;
                IntPtr newOutputHandle = IntPtr.Zero;
                Int32 status;
                unsafe
                {
                    // Pins the init data so the native side receives a stable pointer and its byte
                    // length for the duration of the call.
                    fixed (Byte* data = p)
                    {
                        status = H264Native.InitializeH264DecoderEx(
                            data, (UInt32)p.Length, &newDecoderHandle, &newFrameInfoHandle, &newBufferHandle, &newOutputHandle,
                            deinterlacingMethod);
                    }
                }
                // Status 0 means success; any other value is returned unchanged to the caller.
                if (status == 0)
                {
                    FrameWidth = H264Native.GetFrameWidth(&newFrameInfoHandle);
                    FrameHeight = H264Native.GetFrameHeight(&newFrameInfoHandle);
                    // Both sides are passed to AlignUp with 8.
                    AlignedWidth = ImageMath.ImageMath.AlignUp(FrameWidth, 8);
                    AlignedHeight = ImageMath.ImageMath.AlignUp(FrameHeight, 8);
                    lumaPlaneSize = AlignedWidth * AlignedHeight;
                    // Quarter of the luma size, as in 4:2:0 subsampling; for a 1920 by 1088
                    // aligned frame, luma is 2088960 bytes and each chroma plane 522240.
                    chromaPlaneSize = lumaPlaneSize >> 2;
                    decoderHandle = newDecoderHandle;
                    frameInfoHandle = newFrameInfoHandle;
                    bufferHandle = newBufferHandle;
                    outputHandle = newOutputHandle;
                    initialized = true;
                }
                return status;
            }
        }
        public override unsafe DecodeStatus Decode_B(EncodedVideoFrame rawUndecodedVideoData,
            VideoDecodingParams videoDataDecodingParams, ref VideoConversionRequest decodedVideoData)
        {
            // The native call takes pointers to the handles, so the field values are copied into
            // locals whose addresses can be taken.
            IntPtr currentDecoderHandle = decoderHandle;
            IntPtr currentFrameInfoHandle = frameInfoHandle;
            IntPtr currentBufferHandle = bufferHandle;
            IntPtr currentOutputHandle = outputHandle;
            Byte* decodedFrame;
            UInt32 decodedFrameSize;
            var packet = rawUndecodedVideoData.Packet;
            int status;
            unsafe
            {
                // Pins the packet array at its offset, so the element at that offset must exist;
                // only GetCount bytes from there are handed to the native decoder.
                fixed (Byte* data = &packet.GetArray()[packet.GetOffset()])
                {
                    status = H264Native.DecodeH264Frame(data,
                    (UInt32)packet.GetCount(), &currentDecoderHandle, &currentFrameInfoHandle,
                    &currentBufferHandle, &currentOutputHandle, &decodedFrame, &decodedFrameSize);
                }
            }
            // Any non-zero native status maps to DecodeStatus.Fail with the request left
            // untouched.
            if (status != 0)
            {
                return DecodeStatus.Fail;
            }

            // On success the request is marked as needing no conversion types and the call reports
            // WaitingForDependencies.
            decodedVideoData.RequiredTypes = VideoRequiredTypes.None;
            return DecodeStatus.WaitingForDependencies;
        }

        /// <summary>
        /// Finalizer path: frees native handles through Dispose(false) when Dispose was never
        /// called.
        /// </summary>
        ~IppH264Decoder()
        {
            Dispose(false);
        }
        public override unsafe void FreeUnmanaged()
        {
            lock (syncRoot)
            {
                // Without a successful Init there is nothing to free, so repeated calls do
                // nothing.
                if (initialized)
                {
                    // Handles go to the native free by address, and whatever values it leaves in
                    // the copies are written back to the fields.
                    var releasedDecoderHandle = decoderHandle;
                    var releasedFrameInfoHandle = frameInfoHandle;
                    var releasedBufferHandle = bufferHandle;
                    var releasedOutputHandle = outputHandle;
                    H264Native.FreeH264Decoder(&releasedDecoderHandle,
                        &releasedFrameInfoHandle, &releasedBufferHandle, &releasedOutputHandle);
                    decoderHandle = releasedDecoderHandle;
                    frameInfoHandle = releasedFrameInfoHandle;
                    bufferHandle = releasedBufferHandle;
                    outputHandle = releasedOutputHandle;
                    initialized = false;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Both the finalizer and Dispose take the same path, because the disposing flag does not
        /// change what is released.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            // Only run it once, even if it fails!
            if (!disposed)
            {
                try
                {
                    // A failure while freeing is logged rather than thrown, so neither Dispose nor
                    // the finalizer throws.
                    FreeUnmanaged();
                }
                catch (Exception ex)
                {
                    SupportServices.ErrorLog.LogException(ex,
                        "Error cleaning the resources of an alternative H264 decoder.Try to select the main decoder for this thread.");
                }
                disposed = true;
            }
        }
    }

    public static partial class FrameConverter
    {
        // We need some methods to prepare videoframe for  display.
        public static void EnsureBufferSize(Int32 width, Int32 height, McPixelFormats format, ref Byte[] buffer)
        {
            // Size is the row stride for the format's pixel size times the height.
            Int32 size = ImageMath.ImageMath.GetStride(width, SupportServices.PixelFormatInfo.GetPixelSize(format)) * height;
            // An existing buffer is reused only when its length matches exactly; any other length,
            // larger ones included, is replaced by a new zeroed array, so earlier contents are
            // lost.
            if (buffer != null && buffer.Length == size)
            {
                return;
            }
            buffer = new Byte[size];
        }
        public static void ScaleToAlignedSize(ref VideoConversionRequest p)
        {
            // Only BGR sources are handled; anything else throws before the target buffer is
            // touched.
            if (p.SourceFormat != McPixelFormats.BGR)
            {
                throw new ArgumentOutOfRangeException("FramePixelFormat");
            }
            McPixelFormats targetFormat = McPixelFormats.BGR;
            // The source size is aligned with AlignSize and 8, and the target buffer, Width,
            // Height and TargetFormat are set from that aligned size before copying.
            var alignedSize = ImageMath.ImageMath.AlignSize(p.Source, 8);
            EnsureBufferSize(alignedSize.Width, alignedSize.Height, targetFormat, ref p.TargetBuffer);
            p.Width = (Int32)alignedSize.Width;
            p.Height = (Int32)alignedSize.Height;
            p.TargetFormat = targetFormat;
            // The copy's source dimensions are read from p.Target, and its stride from the source
            // pixel format.
            Int32 sourceWidth = p.Target.Width;
            Int32 sourceHeight = p.Target.Height;
            Int32 sourceStride = ImageMath.ImageMath.GetStride(sourceWidth, SupportServices.PixelFormatInfo.GetPixelSize(p.SourceFormat));

            Int32 targetWidth = p.Width;
            Int32 targetHeight = p.Height;
            Int32 targetStride = ImageMath.ImageMath.GetStride(targetWidth, SupportServices.PixelFormatInfo.GetPixelSize(p.TargetFormat));
            // Scales the whole source image into the aligned target, starting at offset 0 in both
            // buffers.
            SupportServices.ImageCopier.CopyScaled(p.SourceBuffer, p.TargetBuffer,
                0, sourceWidth, sourceHeight, sourceStride, targetWidth, targetHeight, targetStride);
        }

        public static void ConvertYCbCr420ToBgr(Byte[] source, Int32 width, Int32 height, ref VideoConversionRequest request)
        {
            McPixelFormats targetFormat = McPixelFormats.BGR;
            // The request is filled in before conversion, so it describes a BGR frame of this size
            // even when the native conversion below fails.
            EnsureBufferSize(width, height, targetFormat, ref request.TargetBuffer);
            request.Width = width;
            request.Height = height;
            request.TargetFormat = targetFormat;
            // A non-zero return is only logged; the method neither throws nor reports it to the
            // caller.
            if (Mpeg4ColorNative.YCbCr420_To_BGR_Safe(source,
                    width, height, request.TargetBuffer) != 0)
            {
                SupportServices.ErrorLog.LogMessage(
                    "YCbCr420_To_BGR_Safe");
            }
        }

        public static void ExpandYCbCr420ToPlanar444(Byte[] source, Int32 width, Int32 height, ref VideoConversionRequest request)
        {
            McPixelFormats targetFormat = McPixelFormats.YCbCr444_Planar;
            // The target buffer is sized from the pixel-size information for YCbCr444_Planar, and
            // CheckPlaneBuffers below then requires it to hold three full planes.
            EnsureBufferSize(width, height, targetFormat, ref request.TargetBuffer);
            request.Width = width;
            request.Height = height;
            request.TargetFormat = targetFormat;
            Byte[] target = request.TargetBuffer;
            Int32 lumaSize = width * height;

            // 4:2:0 chroma is half width by half height; odd sizes round down, so the last chroma
            // column or row of the target is not written.
            Int32 chromaSize = (width * height) >> 2;
            Int32 chromaWidth = (width >> 1);
            Int32 chromaHeight = (height >> 1);
            Int64 planeSize = CheckedPlaneSize(width, height);
            // Source must hold a full luma plane plus two quarter planes; for 4 by 2 that is 8
            // plus 2 plus 2, so 12 bytes, and the target needs 24.
            CheckPlaneBuffers(source, planeSize + 2 * (planeSize >> 2), target, planeSize * 3);
            // Luma is copied unchanged; only the two chroma planes need expanding.
            Buffer.BlockCopy(source, 0, target, 0, lumaSize);
            unsafe
            {
                fixed (Byte* sourceCb = &source[lumaSize])
                {
                    fixed (Byte* sourceCr = &source[lumaSize + chromaSize])
                    {
                        fixed (Byte* targetCb = &target[lumaSize])
                        {
                            fixed (Byte* targetCr = &target[lumaSize << 1])
                            {
                                Int32 doubleWidth = width << 1;
                                // Each chroma sample fills a 2 by 2 block: target row 2y starts at
                                // y times doubleWidth and row 2y+1 at (2y+1) times width.
                                for (Int32 y = 0; y < chromaHeight; y++)
                                {
                                    for (Int32 x = 0; x < chromaWidth; x++)
                                    {
                                        Byte cb = sourceCb[x + y * chromaWidth];
                                        targetCb[(x << 1) + y * doubleWidth] = cb;
                                        targetCb[(x << 1) + y * doubleWidth + 1] = cb;
                                        // Trace for width 4, x 1, y 0: the four writes land at 2,
                                        // 3, 6 and 7 in each chroma plane.
                                        targetCb[(x << 1) + ((y << 1) + 1) * width] = cb;
                                        targetCb[(x << 1) + ((y << 1) + 1) * width + 1] = cb;
                                        Byte cr = sourceCr[x + y * chromaWidth];
                                        targetCr[(x << 1) + y * doubleWidth] = cr;
                                        targetCr[(x << 1) + y * doubleWidth + 1] = cr;
                                        targetCr[(x << 1) + ((y << 1) + 1) * width] = cr;
                                        targetCr[(x << 1) + ((y << 1) + 1) * width + 1] = cr;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public static Int32 ConvertJpegToBgr(Byte[] source, Ipp_JPEG_SAMPLING sampling
                                  , Int32 channels, Int32 width, Int32 height
                                  , Byte[] target)
        {
            // Three sampling and channel pairs are supported, each with its own converter whose
            // result is returned as is.
            if (sampling == Ipp_JPEG_SAMPLING.YCbCr444
                    && channels == 3)
            {
                return SupportServices.JpegConverter.YCbCr444ToBgr(
                    source, width, height, target);
            }
            else if (sampling == Ipp_JPEG_SAMPLING.YCbCr422
              && channels == 3)
            {
                return SupportServices.JpegConverter.YCbCr422ToBgr(
                    source, width, height, target);
            }
            else if (sampling == Ipp_JPEG_SAMPLING.YCbCr444
              && channels == 1)
            {
                return SupportServices.JpegConverter.GrayToBgr(
                    source, width, height, target);
            }
            // Any other pair returns -1 without writing to target.
            return -1;
        }

        public static void ExpandJpegToPlanar444(Byte[] source, Ipp_JPEG_SAMPLING sampling
                                       , Int32 channels, Int32 width, Int32 height
                                       , Byte[] target)
        {
            Int32 lumaSize = width * height;
            Int32 quarterSize = (width * height) >> 2;
            Int32 halfWidth = width >> 1;
            Int32 halfHeight = height >> 1;
            // Source layout is a full luma plane followed by the Cb plane and then the Cr plane;
            // the target gets three full-size planes in the same order.
            if (sampling == Ipp_JPEG_SAMPLING.YCbCr444
                    && channels == 3)
            {
                // 4:4:4 colour is already planar at full size, so the whole source is copied with
                // no length check; target must be at least source.Length.
                Buffer.BlockCopy(source, 0, target, 0, source.Length);
                return;
            }
            else if (sampling == Ipp_JPEG_SAMPLING.YCbCr444 && channels == 1)
            {
                Buffer.BlockCopy(source, 0, target, 0, lumaSize);
                // Greyscale gets both chroma planes filled with 128, the neutral value for 8-bit
                // Cb and Cr, so the result has no colour.
                for (Int32 end = lumaSize * 3, i = lumaSize; i < end; i++)
                {
                    target[i] = 128;
                }
                return;
            }
            else if (sampling == Ipp_JPEG_SAMPLING.YCbCr422
              && channels == 3)
            {
                Int64 planeSize = CheckedPlaneSize(width, height);
                // 4:2:2 chroma is half width by full height; for 4 by 2, luma is 8 bytes, Cb 4 at
                // offset 8, Cr 4 at offset 12, so 16 bytes in all.
                CheckPlaneBuffers(source, planeSize + (planeSize >> 1) + (Int64)halfWidth * height,
                    target, planeSize * 3);
                Buffer.BlockCopy(source, 0, target, 0, lumaSize);
                unsafe
                {
                    fixed (Byte* sourceCb = &source[lumaSize])
                    {
                        // Cr starts after luma plus the half-size Cb plane.
                        fixed (Byte* sourceCr = &source[lumaSize + (lumaSize >> 1)])
                        {
                            fixed (Byte* targetCb = &target[lumaSize])
                            {
                                fixed (Byte* targetCr = &target[lumaSize << 1])
                                {
                                    // Every row is kept and each chroma sample is written to two
                                    // neighbouring columns.
                                    for (Int32 y = 0; y < height; y++)
                                    {
                                        for (Int32 x = 0; x < halfWidth; x++)
                                        {
                                            Byte cb = sourceCb[x + y * halfWidth];
                                            targetCb[(x << 1) + y * width] = cb;
                                            targetCb[(x << 1) + y * width + 1] = cb;
                                            Byte cr = sourceCr[x + y * halfWidth];
                                            targetCr[(x << 1) + y * width] = cr;
                                            targetCr[(x << 1) + y * width + 1] = cr;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return;
            }
            else if (sampling == Ipp_JPEG_SAMPLING.YCbCr411
              && channels == 3)
            {
                Int64 planeSize = CheckedPlaneSize(width, height);
                // Required source is luma plus a quarter plane for Cb plus halfWidth times
                // halfHeight for Cr; the target needs three full planes.
                CheckPlaneBuffers(source, planeSize + (planeSize >> 2) + (Int64)halfWidth * halfHeight,
                    target, planeSize * 3);
                Buffer.BlockCopy(source, 0, target, 0, lumaSize);
                unsafe
                {
                    fixed (Byte* sourceCb = &source[lumaSize])
                    {
                        fixed (Byte* sourceCr = &source[lumaSize + quarterSize])
                        {
                            fixed (Byte* targetCb = &target[lumaSize])
                            {
                                fixed (Byte* targetCr = &target[lumaSize << 1])
                                {
                                    for (Int32 y = 0; y < halfHeight; y++)
                                    {
                                        for (Int32 x = 0; x < halfWidth; x++)
                                        {
                                            Byte cb = sourceCb[x + y * halfWidth];
                                            // (x + y times width) shifted left by one is column 2x
                                            // of row 2y, and because that index is even, or-ing in
                                            // 1 moves to the next column.
                                            targetCb[(x + y * width) << 1] = cb;
                                            targetCb[(x + y * width) << 1 | 1] = cb;
                                            // These two writes cover row 2y+1, completing the 2 by
                                            // 2 block; for width 4, x 1, y 0, the indices are 2,
                                            // 3, 6 and 7.
                                            targetCb[(x << 1) + ((y << 1) | 1) * width] = cb;
                                            targetCb[((x << 1) | 1) + ((y << 1) | 1) * width] = cb;
                                            Byte cr = sourceCr[x + y * halfWidth];
                                            targetCr[(x + y * width) << 1] = cr;
                                            targetCr[(x + y * width) << 1 | 1] = cr;
                                            targetCr[(x << 1) + ((y << 1) | 1) * width] = cr;
                                            targetCr[((x << 1) | 1) + ((y << 1) | 1) * width] = cr;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Negative sizes throw; the product is formed in Int64 so sizes such as 50000 by 50000 do
        /// not overflow when checked.
        /// </summary>
        private static Int64 CheckedPlaneSize(Int32 width, Int32 height)
        {
            if (width < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(width));
            }
            if (height < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(height));
            }
            return (Int64)width * height;
        }

        /// <summary>
        /// Null buffers throw ArgumentNullException before any length is compared.
        /// </summary>
        private static void CheckPlaneBuffers(Byte[] source, Int64 sourceRequired, Byte[] target, Int64 targetRequired)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            // Lengths are compared as Int64, so a required size beyond Int32 range still fails
            // here rather than wrapping.
            if (source.Length < sourceRequired)
            {
                throw new ArgumentException("Source buffer is smaller than the frame size requires.", nameof(source));
            }
            if (target.Length < targetRequired)
            {
                throw new ArgumentException("Target buffer is smaller than the frame size requires.", nameof(target));
            }
        }
    }
}
