/*
 * Wraps a native libav decoder handle that turns compressed video packets into frames in a fixed
 * pixel format and scale quality. Init creates the handle and passes the stored init bytes to it
 * as extradata. For a fixed output size, Init also sets the output format, and Decode is meant to
 * be used only after that. Decode sends one packet, receives one frame, then fills a
 * VideoConversionRequest with sizes, format and buffers, resizing the native output when the
 * requested target differs. Creation and release run under one static lock shared by all
 * instances, while decoding and copying read the handle without it.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.PlatformInvoke.FFmpeg;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
    internal class FfmpegVideoDecoder2 : IDisposable
    {
        #region Поля и свойства

        /// <summary>
        /// Status that SendPacket and ReceiveFrame return when the decoder cannot proceed yet; it
        /// maps to WaitingForDependencies rather than Fail.
        /// </summary>
        private const int NeedMoreDataError = -4;

        /// <summary>
        /// Three zero bytes that InitDefault passes as init data; being static, every instance that
        /// uses it pins the same array.
        /// </summary>
        private static readonly byte[] SpecInitType = new byte[3];
        /// <summary>
        /// Static, so Init and ReleaseNativeDecoder exclude each other across every instance of
        /// this class, not just per object.
        /// </summary>
        private static readonly object SyncDecoders = new object();

        private readonly FFmpegCodecId mediaType;
        private readonly McPixelFormats requiredFormat;
        private readonly IppScaleQuality scaleQuality;
        private readonly FrameSize outputSize;

        /// <summary>
        /// Set once FreeUnmanaged has run, so Dispose followed by the finalizer, or a second
        /// Dispose, does not release again.
        /// </summary>
        private bool isFreeUnmanagedExecuted;
        /// <summary>
        /// True only while decoder holds a handle from a successful Init; ReleaseNativeDecoder
        /// frees the handle only when this is set.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Last array given to Init; it is stored before creation, so it is kept even when Init
        /// fails.
        /// </summary>
        private byte[] specInitData;

        /// <summary>
        /// Инициализирован ли декодер всеми необходимыми
        /// данными
        /// </summary>
        public bool IsInitialized()
        {
            return isInit;
        }

        /// <summary>
        /// Получает кэшированные при инициализации
        /// декодера данные
        /// </summary>
        public byte[] GetSpecInitData()
        {
            return specInitData;
        }

        private void SetSpecInitData(byte[] value)
        {
            specInitData = value;
        }

        /// <summary>
        ///    Unmanaged указатель службы (декодировщика), который может
        /// работать с FFmpeg. 
        /// </summary>
        private IntPtr decoder = IntPtr.Zero;

        #endregion

        /// <summary>
        /// Only stores the settings; no native resource exists until Init is called.
        /// </summary>
        public FfmpegVideoDecoder2(FFmpegCodecId mediaType,
                              McPixelFormats requiredFormat,
                              IppScaleQuality scaleQuality,
                              FrameSize outputSize
            )
        {
            this.mediaType = mediaType;
            this.requiredFormat = requiredFormat;
            this.scaleQuality = scaleQuality;
            this.outputSize = outputSize;
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~FfmpegVideoDecoder2()
        {
            FreeUnmanaged(false);
        }

        /// <summary>
        /// Функция освобождения ресурсов самого декодера
        /// </summary>
        public void Dispose()
        {
            FreeUnmanaged(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Функция инициализации
        /// </summary>
        /// <returns> код выполнения функции. != 0 - если ошибка </returns>
        public int InitDefault()
        {
            return Init(SpecInitType);
        }

        /// <summary>
        /// Функция инициализации
        /// ВНИМАНИЕ. ПОТОКОБЕЗОПАСНОСТЬ ГАРАНТИЕРУЕТСЯ ТОЛЬКО НА СТОРОНЕ УСТАНОВКИ
        /// ДАННЫХ ДЛЯ ДЕКОДИРОВАНИЯ !
        /// </summary>
        /// <param name="specInitData">Данные для инициализации декодера с внешним источником</param>
        /// <returns> код выполнения функции. != 0 - если ошибка </returns>
        public int Init(byte[] specInitData)
        {
            // Checked before taking the lock, so a null argument never releases the current
            // decoder.
            if (specInitData == null)
                throw new ArgumentNullException("specInitData");

            lock (SyncDecoders)
            {
                // Frees any existing handle first, so calling Init again replaces the previous
                // decoder and the object reads as uninitialised until this call succeeds.
                ReleaseNativeDecoder();

                SetSpecInitData(specInitData);

                int error = -1;
                IntPtr locDecoder = IntPtr.Zero;
                // Pinned so the native side reads the extradata at a fixed address during the
                // calls below; the finally block unpins it even if a call throws.
                GCHandle gcHandle = GCHandle.Alloc(GetSpecInitData(), GCHandleType.Pinned);

                try
                {
                    error = McLibavNative.CreateEx(ref locDecoder, mediaType);
                    // error ends up holding the SetExtradataBuffer status, and that status alone
                    // decides success below.
                    error = McLibavNative.SetExtradataBuffer(ref locDecoder,
                                                gcHandle.AddrOfPinnedObject(),
                                                (uint)(GetSpecInitData().Length));

                    int formatError = 0;
                    try
                    {
                        // A Flex size leaves the native output at decoded geometry; a fixed size
                        // configures scaling to it during initialisation.
                        if (outputSize != FrameSize.Flex)
                        {
                            formatError = McLibavNative.SetOutFrameFormat(ref locDecoder,
                                                                scaleQuality.ToFFmpegScaleQuality(),
                                                                requiredFormat.ToFFmpegPixelFormat(),
                                                                outputSize.Width,
                                                                outputSize.Height);
                        }
                    }
                    catch (Exception e)
                    {
                        // Format setup failures go to ErrorReporter, with the last format status
                        // as the message text.
                        ErrorReporter.SafeThrowException(e, string.Format("{0}", formatError));
                    }
                }
                finally
                {
                    gcHandle.Free();
                }

                // On failure IsInitialized stays false and decoder stays Zero, because the release
                // above already cleared them. A native handle created in locDecoder is freed then.
                if (error == 0)
                {
                    isInit = true;
                    decoder = locDecoder;
                }
                else if (locDecoder != IntPtr.Zero)
                {
                    McLibavNative.FreeDecoder(ref locDecoder);
                }

                return error;
            }
        }

        /// <summary>
        /// Освобождает все ресурсы FFmpeg для декодирования видеопотоков ! Установки являются потокобезопасными.
        /// Ресурсы поднимаются автоматически при Init ( внутренний метод )
        /// </summary>
        public void ReleaseNativeDecoder()
        {
            lock (SyncDecoders)
            {
                // Guarded by isInit, so a second call, or a call before any successful Init, does
                // nothing.
                if (isInit)
                {
                    // Copied to a local because the native call takes the handle by ref.
                    IntPtr locDecoder = decoder;
                    McLibavNative.FreeDecoder(ref locDecoder);

                    isInit = false;
                    decoder = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Функция декодирования видеопотока. ПОТОКОБЕЗОПАСНОСТЬ ГАРАНТИЕРУЕТСЯ ТОЛЬКО НА СТОРОНЕ УСТАНОВКИ
        /// ДАННЫХ ДЛЯ ДЕКОДИРОВАНИЯ !
        /// </summary>
        /// <param name="p">Кадр для декодирования</param>
        /// <returns> статус декодирования </returns>
        public DecodeStatus Decode(EncodedVideoFrame p, VideoDecodingParams dp,
            ref VideoConversionRequest d)
        {
            // Three stages in order: send the packet, receive a frame, describe the output. Any
            // status other than Success returns at once, so d is touched only after a frame was
            // received.
            DecodeStatus s = DecodeVideoPacket(p.Packet);
            if (s != DecodeStatus.Success) {
                return s;
            }

            s = DecodeFrame();
            if (s != DecodeStatus.Success) {
                return s;
            }

            QueryDecodedVideoData(dp, ref d);
            return DecodeStatus.Success;
        }

        private DecodeStatus DecodeVideoPacket(UndecodedData p)
        {
            // Reads the handle without SyncDecoders.
            IntPtr locDecoder = decoder;

            // Non-zero only for MPEG-4, where a prefix of the packet is skipped.
            int startIndex = GetPartOfNalSpsPps(p);

            // Example: Length 100 with startIndex 16 sends 84 bytes.
            uint dataLength = (uint) (p.Length - startIndex);

            GCHandle gch = GCHandle.Alloc(p.UnSafeBuffer, GCHandleType.Pinned);
            try {
                // Address is the start of the pinned array, plus the packet's Offset within it,
                // plus the skipped prefix.
                IntPtr dataAddressPtr = IntPtr.Add(
                    gch.AddrOfPinnedObject(), startIndex + p.Offset);

                int error = McLibavNative.SendPacket(ref locDecoder, dataAddressPtr, dataLength);
                // NeedMoreDataError means wait; any other negative code is a failure; zero or
                // positive is success.
                if (error == NeedMoreDataError) {
                    return DecodeStatus.WaitingForDependencies;
                }
                else if (error < 0) {
                    return DecodeStatus.Fail;
                }
                else {
                    return DecodeStatus.Success;
                }
            }
            finally {
                gch.Free();
            }
        }

        private DecodeStatus DecodeFrame()
        {
            IntPtr locDecoder = decoder;
            // Uses the same status mapping as DecodeVideoPacket.
            int error = McLibavNative.ReceiveFrame(ref locDecoder);
            if (error == NeedMoreDataError) {
                return DecodeStatus.WaitingForDependencies;
            }
            else if (error < 0) {
                return DecodeStatus.Fail;
            }
            else {
                return DecodeStatus.Success;
            }
        }

        private void QueryDecodedVideoData(VideoDecodingParams dp, ref VideoConversionRequest d)
        {
            IntPtr locDecoder = decoder;

            FrameSize targetSize = dp.TargetSize;

            // Cleared so that, on return, it lists only the buffers actually filled below.
            d.RequiredTypes = 0;

            // Change the output geometry if the requested size differs from the current one
            if (!targetSize.IsFlex) {
                // Current native output size; SetOutFrameFormat runs only when it differs from a
                // fixed target, so frames at the same size skip reconfiguration.
                FrameSize size = new FrameSize(
                    McLibavNative.GetWidth(ref locDecoder),
                    McLibavNative.GetHeight(ref locDecoder));

                if (size != targetSize) {
                    int error = 0;

                    try {
                        error = McLibavNative.SetOutFrameFormat(ref locDecoder,
                                                            scaleQuality.ToFFmpegScaleQuality(),
                                                            requiredFormat.ToFFmpegPixelFormat(),
                                                            targetSize.Width,
                                                            targetSize.Height);
                    }
                    catch (Exception e) {
                        ErrorReporter.SafeThrowException(e, string.Format("FFmpeg-Decode: {0}", error));
                    }
                }
            }

            // Source is the original decoded size; Target is the output size read after any
            // reconfiguration above.
            d.Source = new FrameSize(
                McLibavNative.GetOriginalWidth(ref locDecoder),
                McLibavNative.GetOriginalHeight(ref locDecoder));

            d.Target = new FrameSize(
                McLibavNative.GetWidth(ref locDecoder),
                McLibavNative.GetHeight(ref locDecoder));

            d.SourceFormat = McLibavNative.GetOutPixelFormat(ref locDecoder).ToMcPixelFormat();

            // The existing buffer is reused only when its length equals the native output size;
            // any other length, larger or smaller, gets a new array.
            uint dataBgrLength = (uint) McLibavNative.GetOutBufferSize(ref locDecoder);
            if (d.SourceBuffer == null || d.SourceBuffer.Length != dataBgrLength) {
                d.SourceBuffer = new byte[dataBgrLength];
            }

            // Get the necessary video data
            VideoRequiredTypes videoReqType = dp.RequiredTypes;

            // An 8x8 request also forces the BGR fill when RuntimeInfo reports memory allocated,
            // so the ScaleToAlignedSize branch below, which needs the BGR flag, can be taken.
            bool isAllocated8X = RuntimeInfo.IsMemoryAllocated()
                && videoReqType.HasFlag(VideoRequiredTypes.Image8X8Buffer);

            // Fill the image in BGR format
            if (videoReqType.HasFlag(VideoRequiredTypes.ImageBgrBuffer) || isAllocated8X) {
                // Pinned for the native fill and unpinned in finally; the BGR flag is set only if
                // FillOutBuffer returns without throwing.
                GCHandle gch = GCHandle.Alloc(d.SourceBuffer, GCHandleType.Pinned);
                try {
                    McLibavNative.FillOutBuffer(ref locDecoder, gch.AddrOfPinnedObject(), (uint) d.SourceBuffer.Length);
                    d.RequiredTypes |= VideoRequiredTypes.ImageBgrBuffer;
                }
                finally {
                    gch.Free();
                }
            }

            if (videoReqType.HasFlag(VideoRequiredTypes.Image8X8Buffer)) {
                // ScaleToAlignedSize applies only to YUY420 output at flex size with SourceBuffer
                // filled; otherwise the aligned buffer is built from the decoder's own back
                // buffer.
                if (d.SourceFormat == McPixelFormats.YUY420 && targetSize.IsFlex
                    && d.RequiredTypes.HasFlag(VideoRequiredTypes.ImageBgrBuffer)) {
                    FrameConverter.ScaleToAlignedSize(ref d);
                }
                else {
                    FrameBufferAllocator.AllocateFrameBuffer(ref d, locDecoder);
                }

                // Set after either branch, as long as the branch returned without throwing.
                d.RequiredTypes |= VideoRequiredTypes.Image8X8Buffer;
            }
        }

        /// <summary>
        /// For MPEG-4, returns the index four bytes before the first byte equal to 0xB6, and the
        /// packet is sent from there. Example: a match at index 20 gives 16. A match at index 4 or
        /// lower, no match, or any other codec gives 0, so the whole packet is sent.
        /// </summary>
        private int GetPartOfNalSpsPps(UndecodedData buff)
        {
            int offset = 0;

            if (mediaType == FFmpegCodecId.Mpeg4) {
                for (int i = 0; i < buff.Length; ++i) {
                    if (buff[i] == 0xB6) {
                        if (i <= 4) {
                            break;
                        }

                        offset = i - 4;
                        break;
                    }
                }
            }

            return offset;
        }

        /// <summary>
        /// Частичное освобождение ресурсов
        /// Только неуправляемые ресурсы
        /// (закрытие внешнего декодеровщика)
        /// </summary>
        /// <param name = "disposing"> notating disposing </param>
        private void FreeUnmanaged(bool disposing)
        {
            // Release runs at most once, and its errors are passed to ErrorReporter instead of
            // propagating directly.
            if (isFreeUnmanagedExecuted == false) {

                // свободные ресурсы ( освобождение декодера )
                try {
                    ReleaseNativeDecoder();
                }
                catch (Exception e) {
                    ErrorReporter.SafeThrowException
                        (e, "Error cleaning decoder resources." 
                            + "Try to choose another (main / alternative) decoder for this thread.");
                }

                // Set even when the release failed, so a later call does not retry it.
                isFreeUnmanagedExecuted = true;
            }
        }

        /// <summary>
        /// Copies the current native output into imageBgrBuffer, rescaling first when videoSize is
        /// fixed and differs. Throws ArgumentException unless format equals the constructor's
        /// requiredFormat. Returns false, with a null buffer and zero length, when there is no
        /// handle or rescaling throws.
        /// </summary>
        public bool TryCopyDecodedFrame(ref byte[] imageBgrBuffer, ref int bgrImageBufferLength, FrameSize videoSize, McPixelFormats format)
        {
            if (format != requiredFormat) {
                throw new ArgumentException("requiredFormat");
            }

            IntPtr locDecoder = decoder;
            if (locDecoder == IntPtr.Zero) {
                imageBgrBuffer = null;
                bgrImageBufferLength = 0;
                return false;
            }

            if (!videoSize.IsFlex && 
                new FrameSize(McLibavNative.GetWidth(ref locDecoder),
                              McLibavNative.GetHeight(ref locDecoder)) != videoSize) {
                int error = 0;
                try {
                    error = McLibavNative.SetOutFrameFormat(ref locDecoder,
                                                        scaleQuality.ToFFmpegScaleQuality(),
                                                        format.ToFFmpegPixelFormat(),
                                                        videoSize.Width, videoSize.Height);
                }
                catch (Exception e) {
                    // If the reporter returns instead of throwing, the copy is abandoned and
                    // failure is reported to the caller.
                    ErrorReporter.SafeThrowException(e, string.Format("{0}", error));
                    imageBgrBuffer = null; 
                    bgrImageBufferLength = 0;
                    return false;
                }
            }

            // Output size is read after any rescale; the caller's array is kept only if its length
            // already matches.
            uint dataBgrLength = (uint) McLibavNative.GetOutBufferSize(ref locDecoder);
            if (imageBgrBuffer == null || imageBgrBuffer.Length != dataBgrLength) {
                imageBgrBuffer = new byte[dataBgrLength];
            }
            GCHandle gch = GCHandle.Alloc(imageBgrBuffer, GCHandleType.Pinned);
            try {
                McLibavNative.FillOutBuffer(ref locDecoder, gch.AddrOfPinnedObject(), (uint)imageBgrBuffer.Length);
            }
            finally {
                gch.Free();
            }

            // Reported length is the whole buffer, which equals the native output size.
            bgrImageBufferLength = imageBgrBuffer.Length;
            return true;
        }
    }
}
