namespace Gardalor
{
    /// <summary>
    /// Форматы кодеков видео\аудио потоков
    /// </summary>
    public enum FrameEncodingFormats
    {
        /// <summary>
        /// неопределенный тип
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The numbers are not in declaration order, and newer formats use values from 19 up. Check
        /// for existing values before adding a member.
        /// </summary>
        MJPEG = 1,

        /// <summary>
        /// I-кадр для yuv420 (YV12)   
        /// </summary>
        MPEG4_I = 2,

        /// <summary>
        /// P-кадр для yuv420 (YV12) 	
        /// </summary>
        MPEG4_P = 3,

        /// <summary>
        /// Аудио АСС. В случае для "raw" AAC нужно дополнительно передать AudioSpecificConfig у кадра 
        /// </summary>
        AAC = 4,
        BMP = 5,

        /// <summary>
        /// I-кадр для H264 yuv420 (YV12)
        /// </summary>
        H264_I = 6,

        /// <summary>
        /// P-кадр для H264 yuv420 (YV12) 	
        /// </summary>
        H264_P = 7,

        /// <summary>
        /// B-кадр для H264 yuv420 (YV12) 	
        /// </summary>
        H264_B = 19,

        /// <summary>
        /// I-кадр для H265 (HEVC) yuv420 (YV12)
        /// </summary>
        HevcI = 26,

        /// <summary>
        /// P-кадр для H265 (HEVC) yuv420 (YV12)
        /// </summary>
        HevcP = 27,

        /// <summary>
        /// B-кадр для H265 (HEVC) yuv420 (YV12)
        /// </summary>
        HevcB = 28,

        /// <summary>
        /// I-кадр для MxPEG yuv420 (YV12)
        /// </summary>
        MxPegI = 36,

        /// <summary>
        /// P-кадр для MxPEG yuv420 (YV12)
        /// </summary>
        MxPegP = 37,

        /// <summary>
        /// The audio formats come after the video members but use the values 8 to 20.
        /// </summary>
        PCM = 8,
        G711A = 9,
        G711U = 10,
        G7221 = 11,
        G726 = 12,
        G729A = 13,
        GSMAMR = 14,
        IMA = 15,
        MSADPCM = 16,
        RTPAAC = 17,
        MPEGAudio = 18
    }
}
