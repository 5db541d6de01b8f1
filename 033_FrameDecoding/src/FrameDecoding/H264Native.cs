using System;
using System.Runtime.InteropServices;
using Gardalor.Decoders.PlatformInvoke;

namespace FrameDecoding
{
    // ReSharper disable InconsistentNaming

    /// <summary>
    /// Реализация для H264-декодера из библиотеки IppH264Decoder_***.
    /// </summary>
    public static class H264Native
    {
        /// <summary>
        /// Сделать ресайз изображения.
        /// </summary>
        /// <param name="pSrc">Указатель на источник данных.</param>
        /// <param name="srcStep">Шаг строки кадра в байтах в памяти (Берется из pf.Width * 3).</param>
        /// <param name="srcWidth">Ширина исходного изображения в пикселах.</param>
        /// <param name="srcHeight">Высота исходного изображения в пикселах.</param>
        /// <param name="pDst">Буфер куда производится ресайз.</param>
        /// <param name="dstStep">Шаг строки в буфере в байтах.</param>
        /// <param name="dstWidth">Ширина назначения в пикселах.</param>
        /// <param name="dstHeight">Высота назначения в пикселах.</param>
        /// <param name="interpolation">Метод интерполяции.</param>
        /// <returns>0 = ОК, иначе код ошибки.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "Resize", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int ResizeYuv(
            byte* pSrc,
            int srcStep,
            int srcWidth,
            int srcHeight,
            byte* pDst,
            int dstStep,
            int dstWidth,
            int dstHeight,
            int interpolation);

        /// <summary>
        /// Обертка для ResizeYuv().
        /// </summary>
        public static unsafe int ResizeYuvManaged(
            byte[] src,
            int srcStep,
            int srcWidth,
            int srcHeight,
            byte[] dst,
            int dstStep,
            int dstWidth,
            int dstHeight,
            int interpolation)
        {
            // Pinning the first element throws IndexOutOfRangeException for an empty array and
            // NullReferenceException for null, so both buffers must hold at least one byte before
            // the native call.
            fixed (byte* s = &src[0], d = &dst[0])
            {
                // The pointers stay valid only inside this fixed block; the native resize must not
                // keep them after it returns, because the arrays can move once unpinned.
                return ResizeYuv(s, srcStep, srcWidth, srcHeight,
                              d, dstStep, dstWidth, dstHeight, interpolation);
            }
        }

        /// <summary>
        /// Экземпляр декодера.
        /// </summary>
        /// <param name="pStream">Указатель на входные данные - поток, начинающийся с SPS или IDR-кадра.</param>
        /// <param name="uiStreamSize">Размер потока pStream, который надо декодировать.</param>
        /// <param name="hContext">Хэндлер контекста декодера.</param>
        /// <param name="hMemShared">Хэндлер shared memory рабочий памяти декодера.</param>
        /// <param name="hMemPersist">Хэндлер persistent memory рабочий памяти декодера.</param>
        /// <param name="hMemScratch">Хэндлер scratch memory рабочий памяти декодера.</param>
        /// <returns>0 = ОК, иначе код ошибки.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "InitilizeH264Decoder", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int InitializeH264Decoder(byte* pStream, uint uiStreamSize, IntPtr* hContext,
                                                             IntPtr* hMemShared, IntPtr* hMemPersist,
                                                             IntPtr* hMemScratch);

        /// <summary>
        /// Экземпляр декодера.
        /// </summary>
        /// <param name="pStream">Указатель на входные данные - поток, начинающийся с SPS или IDR-кадра.</param>
        /// <param name="uiStreamSize">Размер потока pStream, который надо декодировать.</param>
        /// <param name="hContext">Хэндлер контекста декодера.</param>
        /// <param name="hMemShared">Хэндлер shared memory рабочий памяти декодера.</param>
        /// <param name="hMemPersist">Хэндлер persistent memory рабочий памяти декодера.</param>
        /// <param name="hMemScratch">Хэндлер scratch memory рабочий памяти декодера.</param>
        /// <param name="method">Метод деинтерлейсинга.</param>
        /// <returns>0 = ОК, иначе код ошибки.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "InitilizeH264DecoderEx", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int InitializeH264DecoderEx(byte* pStream, uint uiStreamSize, IntPtr* hContext,
                                                               IntPtr* hMemShared, IntPtr* hMemPersist,
                                                               IntPtr* hMemScratch, IppDeinterlacingMethod method);

        /// <summary>
        /// Освобождает рабочую память декодера.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста декодера.</param>
        /// <param name="hMemShared">Хэндлер shared memory рабочий памяти декодера.</param>
        /// <param name="hMemPersist">Хэндлер persistent memory рабочий памяти декодера.</param>
        /// <param name="hMemScratch">Хэндлер scratch memory рабочий памяти декодера.</param>
        [DllImport("ippH264Decoder", EntryPoint = "FreeH264Decoder", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void FreeH264Decoder(IntPtr* hContext,
                                                         IntPtr* hMemShared, IntPtr* hMemPersist,
                                                         IntPtr* hMemScratch);

        /// <summary>
        /// Декодирует заголовок кадра.
        /// </summary>
        /// <param name="pStream">Указатель на данные для декодирования.</param>
        /// <param name="uiStreamSize">Размер потока.</param>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <param name="iDataOffset">Смещение рабочих данных в pStream.</param>
        /// <param name="iDataSize">Размер рабочих данных в pStream.</param>
        /// <returns>0 = ОК, иначе код ошибки.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "DecodeHeader", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int DecodeH264Header(byte* pStream, uint uiStreamSize, IntPtr* hContext,
                                                     int* iDataOffset, int* iDataSize);

        /// <summary>
        /// Декодирует кадр.
        /// </summary>
        /// <param name="pStream">Указатель на данные для декодирования.</param>
        /// <param name="uiStreamSize">Размер потока.</param>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <param name="hMemShared">Хэндлер shared memory рабочий памяти декодера.</param>
        /// <param name="hMemPersist">Хэндлер persistent memory рабочий памяти декодера.</param>
        /// <param name="hMemScratch">Хэндлер scratch memory рабочий памяти декодера.</param>
        /// <param name="decodedData">Адрес по которому будет положен рассчитанный кадр.</param>
        /// <param name="uiDecodedDataSize">Размер декодированного кадра.</param>
        /// <returns>0 = ОК, иначе код ошибки.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "DecodeFrame", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int DecodeH264Frame(byte* pStream, uint uiStreamSize, IntPtr* hContext,
                                                    IntPtr* hMemShared, IntPtr* hMemPersist,
                                                    IntPtr* hMemScratch, byte** decodedData, uint* uiDecodedDataSize);

        /// <summary>
        /// Возвращает ширину кадра.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <returns>Ширина кадра.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "GetFrameWidth", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetFrameWidth(IntPtr* hContext);

        /// <summary>
        /// Возвращает высоту кадра.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <returns>Высота кадра.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "GetFrameHeight", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetFrameHeight(IntPtr* hContext);

        /// <summary>
        /// Возвращает ширину кадра для отображения.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <returns>Ширина кадра для отображения.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "GetRenderWidth", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetRenderWidth(IntPtr* hContext);

        /// <summary>
        /// Возвращает высоту кадра для отображения.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <returns>Высота кадра для отображения.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "GetRenderHeight", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetRenderHeight(IntPtr* hContext);

        /// <summary>
        /// Возвращает цветовую схему кадра для отображения.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <returns>Цветовая схема кадра для отображения.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "GetRenderColorFormat", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern IppColorFormat GetRenderColorFormat(IntPtr* hContext);

        /// <summary>
        /// Возвращает число байт на пиксел кадра для отображения.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста.</param>
        /// <returns>Число байт на пиксел.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "GetRenderBytesPerPixel", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetRenderBytesPerPixel(IntPtr* hContext);

        /// <summary>
        /// Установить формат отображения кадра.
        /// </summary>
        /// <param name="hContext">Хэндлер контекста декодера.</param>
        /// <param name="decodedData">Расчитанный кадр.</param>
        /// <param name="renderWidth">Ширина отображаемого кадра.</param>
        /// <param name="renderHeight">Высота отображаемого кадра.</param>
        /// <param name="colorFormat">Цветовая схема.</param>
        /// <returns>0 = ОК, иначе код ошибки.</returns>
        [DllImport("ippH264Decoder", EntryPoint = "SetRenderFormat", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int SetRenderFormat(IntPtr* hContext, IntPtr* decodedData,
                                                        int renderWidth, int renderHeight, IppColorFormat colorFormat);

        /// <summary>
        /// Convert YUV to RGB.
        /// </summary>
        [DllImport("ippH264Decoder", EntryPoint = "YCbCr420_To_BGR", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int YCbCr420ToBgr(byte* YCbCr, int width, int height, byte* BitmapStream);

        /// <summary>
        /// Try convert YUV to RGB.
        /// </summary>
        public static unsafe int YCbCr420_To_BGR_Safe(byte[] YCbCr, int width, int height, byte[] BitmapStream)
        {
            // Starts at -1 so a caller sees a failure code when the native call does not complete;
            // success is whatever the native function returns.
            int result = -1;
            try
            {
                // Unlike ResizeYuvManaged, fixed on the whole array yields a null pointer for a
                // null or empty array instead of throwing, so such input reaches the native code
                // as a null pointer.
                fixed (byte* pYCbCr = YCbCr, pBitmapStream = BitmapStream)
                {
                    // The destination must already be sized for a BGR image of width by height at
                    // three bytes per pixel; no length is passed, so the native side cannot check
                    // it.
                    result = YCbCr420ToBgr(pYCbCr, width, height, pBitmapStream);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into -1, so callers get one error path for both
                // native error codes and managed failures.
                Contracts.ErrorReporter.LogException(ex, "Error converting color from YCBCR420 in BGR24");
                return -1;
            }
            return result;
        }


        /// <summary>
        /// Определяет тип кадра. H264 кодека
        /// </summary>
        /// <param name="frameType">Тип кадра из потока H264</param>
        /// <returns>Mpeg4FrameTypes тип кадра</returns>
        public static Mpeg4FrameTypes ToMpeg4FrameType(int frameType)
        {
            // Non-short-circuit | is used here; both sides are plain comparisons without side
            // effects, so the result is the same as with ||. Values 0 to 2 and 5 to 7 map pairwise
            // to the same type, for example 0 and 5 both give P.
            if ((frameType == 0) | (frameType == 5))
                return Mpeg4FrameTypes.P;
            if ((frameType == 1) | (frameType == 6))
                return Mpeg4FrameTypes.B;
            if ((frameType == 2) | (frameType == 7))
                return Mpeg4FrameTypes.I;

            // Any value outside the six listed, including negatives, falls back to Other rather
            // than throwing.
            return Mpeg4FrameTypes.Other;
        }
    }

	// ReSharper restore InconsistentNaming
}
