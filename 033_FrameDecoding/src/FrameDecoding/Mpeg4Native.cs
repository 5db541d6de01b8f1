using System;
using System.Runtime.InteropServices;
using Gardalor.Decoders.PlatformInvoke;

namespace FrameDecoding
{
	/// <summary>
	/// Реализация для MPEG4-декодера из библиотеки ippMpeg4Decoder_***.
	/// </summary>
	public static class Mpeg4Native
	{
        /// <summary>
        /// Делает ресайз изображения.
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
        [DllImport("ippMpeg4Decoder", EntryPoint = "Resize", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int ResizeYuv(byte* pSrc, int srcStep, int srcWidth, int srcHeight,
                                               byte* pDst, int dstStep, int dstWidth, int dstHeight, int interpolation);

        /// <summary>
        /// Обертка для ResizeYuv().
        /// </summary>
        public static unsafe int ResizeYuvManaged(byte[] src, int srcStep, int srcWidth, int srcHeight,
                                             byte[] dst, int dstStep, int dstWidth, int dstHeight, int interpolation)
        {
            // Same precondition as in the H.264 wrapper: both arrays must be non-null and
            // non-empty, or pinning the first element throws before the native call.
            fixed (byte* s = &src[0], d = &dst[0])
            {
                // The native library is resolved from "ippMpeg4Decoder", so this resizes through
                // the MPEG-4 binary even though the signature matches the H.264 one.
                return ResizeYuv(s, srcStep, srcWidth, srcHeight,
                                                                    d, dstStep, dstWidth, dstHeight, interpolation);
            }
        }

	    /// <summary>
		/// Инициализирует MPEG4-декодер.
		/// </summary>
		/// <param name="pStream">Поток данных (SPS + I-кадр).</param>
		/// <param name="uiStreamSize">Длина потока.</param>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <param name="hMemShared">Хэндлер shared memory рабочий памяти декодера.</param>
		/// <param name="hMemPersist">Хэндлер persistent memory рабочий памяти декодера.</param>
		/// <param name="hMemScratch">Хэндлер scratch memory рабочий памяти декодера.</param>
		/// <param name="PostLoopFilter">Указатель на буфер для post-loop filter.</param>
		/// <param name="pParms">Указатель на входные параметры post-loop filter.</param>
		/// <returns>0 = ОК, иначе код ошибки.</returns>
		[DllImport("ippMpeg4Decoder", EntryPoint = "InitilizeMpeg4Decoder", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int InitializeMpeg4Decoder(byte* pStream, uint uiStreamSize,
															  IntPtr* hContext,
															  IntPtr* hMemShared, IntPtr* hMemPersist, IntPtr* hMemScratch,
                                                              IntPtr* PostLoopFilter, IntPtr* pParms);

		/// <summary>
		/// Освобождает рабочую память декодера.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <param name="hMemShared">Хэндлер shared memory рабочий памяти декодера.</param>
		/// <param name="hMemPersist">Хэндлер persistent memory рабочий памяти декодера.</param>
		/// <param name="hMemScratch">Хэндлер scratch memory рабочий памяти декодера.</param>
		/// <param name="PostLoopFilter">Указатель на буфер для post-loop filter.</param>
		/// <param name="pParms">Указатель на входные параметры post-loop filter.</param>
        [DllImport("ippMpeg4Decoder", EntryPoint = "FreeMpeg4Decoder", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void FreeMpeg4Decoder(IntPtr* hContext, 
															IntPtr* hMemShared, IntPtr* hMemPersist, IntPtr* hMemScratch,
                                                            IntPtr* PostLoopFilter, IntPtr* pParms);

		/// <summary>
		/// Декодирует кадр.
		/// </summary>
		/// <param name="pStream">Поток декодируемых данных.</param>
		/// <param name="uiStreamSize">Размер входных данных.</param>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <param name="hMemShared">Хэндлер shared memory рабочий памяти декодера.</param>
		/// <param name="hMemPersist">Хэндлер persistent memory рабочий памяти декодера.</param>
		/// <param name="hMemScratch">Хэндлер scratch memory рабочий памяти декодера.</param>
		/// <param name="PostLoopFilter">Указатель на буфер для post-loop filter.</param>
		/// <param name="decodedData">Указатель начала расчитанного кадра.</param>
		/// <param name="uiDecodedDataSize">Размер расчитанного кадра.</param>
		/// <param name="frameInterpolation">Будем ли выполнять кадровую интерполяцию декодированных данных.
		///                                  1 = Да, 0 = Нет.</param>
		/// <param name="updatedMacroBlocks">Указатель на массив 16-битных положительных чисел размером 6*(x/16)*(y/16),
		///                                  где значение каждого элемента массива указывает номер шага быстрого обновления кадра.
		///                                  Если тут 0, то в данный кадр картинка не должна обновляться.</param>
		/// <param name="mvsL0">Указатель на массив векторов смещения блоков для 16х16 макроблоков
		///                      с использованием 1-й "ссылки" L0.</param>
		/// <param name="mvsL1">Указатель на массив векторов смещения блоков для 16х16 макроблоков
		///                      с использованием 2-й "ссылки" L1.</param>
		/// <param name="refIdx">Указатель на массив Reference списка, по которому будет идти предсказание каждого
		///					  из 4х блоков макроблока.</param>
		/// <returns>0 = ОК, иначе код ошибки.</returns>
		[DllImport("ippMpeg4Decoder", EntryPoint = "DecodeFrame", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int DecodeMpeg4Frame(byte* pStream, uint uiStreamSize,
                                                    IntPtr* hContext,
                                                    IntPtr* hMemShared,
                                                    IntPtr* hMemPersist,
                                                    IntPtr* hMemScratch,
                                                    IntPtr* PostLoopFilter,
                                                    byte** decodedData,
                                                    uint* uiDecodedDataSize,
													int frameInterpolation,
													short* updatedMacroBlocks,
													byte* mvsL0,
													byte* mvsL1,
													byte* refIdx);

		/// <summary>
		/// Возвращает ширину кадра.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <returns>Ширина кадра.</returns>
        [DllImport("ippMpeg4Decoder", EntryPoint = "GetFrameWidth", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetFrameWidth(IntPtr* hContext);

		/// <summary>
		/// Возвращает высоту кадра.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <returns>Высота кадра.</returns>
        [DllImport("ippMpeg4Decoder", EntryPoint = "GetFrameHeight", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetFrameHeight(IntPtr* hContext);

		/// <summary>
		/// Возвращает ширину кадра для отображения.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <returns>Ширина кадра для отображения.</returns>
		[DllImport("ippMpeg4Decoder", EntryPoint = "GetRenderWidth", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetRenderWidth(IntPtr* hContext);

		/// <summary>
		/// Возвращает высоту кадра для отображения.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <returns>Высота кадра для отображения.</returns>
		[DllImport("ippMpeg4Decoder", EntryPoint = "GetRenderHeight", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetRenderHeight(IntPtr* hContext);

		/// <summary>
		/// Возвращает цветовую схему кадра для отображения.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <returns>Цветовая схема кадра для отображения.</returns>
		[DllImport("ippMpeg4Decoder", EntryPoint = "GetRenderColorFormat", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern IppColorFormat GetRenderColorFormat(IntPtr* hContext);

		/// <summary>
		/// Возвращает число байт на пиксел кадра для отображения.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста декодера.</param>
		/// <returns>Число байт на пиксел кадра для отображения.</returns>
		[DllImport("ippMpeg4Decoder", EntryPoint = "GetRenderBytesPerPixel", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int GetRenderBytesPerPixel(IntPtr* hContext);

		/// <summary>
		/// Установить формат отображения кадра.
		/// </summary>
		/// <param name="hContext">Хэндлер контекста.</param>
		/// <param name="updateBuffer">Расчитанный кадр.</param>
		/// <param name="renderWidth">Ширина отображаемого кадра.</param>
		/// <param name="renderHeight">Высота отображаемого кадра.</param>
		/// <param name="colorFormat">Цветовая схема.</param>
		/// <returns>0 = ОК, иначе код ошибки.</returns>
        [DllImport("ippMpeg4Decoder", EntryPoint = "SetRenderFormat", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int SetRenderFormat(IntPtr* hContext, IntPtr* updateBuffer,
													     int renderWidth, int renderHeight, IppColorFormat colorFormat);

        /// <summary>
		/// Convert YUV to RGB.
		/// </summary>
        [DllImport("ippMpeg4Decoder", EntryPoint = "YCbCr420_To_BGR", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern int YCbCr420ToBgr(byte* YCbCr, int width, int height, byte* BitmapStream);
        
        /// <summary>
        /// Try convert YUV to RGB.
        /// </summary>
        public static unsafe int YCbCr420_To_BGR_Safe(byte[] YCbCr, int width, int height, byte[] BitmapStream)
	    {
	        // -1 is returned when the native call never completes; otherwise the native result is
	        // passed through unchanged.
	        int result = -1;
	        try
	        {
	            // A null or empty array pins to a null pointer here without throwing; the native
	            // code then gets that null pointer.
	            fixed (byte* pYCbCr = YCbCr, pBitmapStream = BitmapStream)
	            {
	                // No buffer lengths are passed, so BitmapStream must be large enough for width
	                // * height * 3 bytes of BGR output.
	                result = YCbCr420ToBgr(pYCbCr, width, height, pBitmapStream);
	            }
	        }
	        catch (Exception ex)
	        {
                // Any managed exception is logged and reported as -1, the same code used for a
                // call that did not run.
                Contracts.ErrorReporter.LogException(ex, "Error converting color from YCBCR420 in BGR24");
                return -1;
	        }
	        return result;
	    }
	}
}
