namespace Gardalor
{
    /// <summary>
    /// Перечисление форматов кодирования кадров.
    /// </summary>
    public enum FrameEncodingFormats
    {
        /// <summary>
        /// Undefined is 0, and values without an explicit number continue from the previous one.
        /// MJPEG through H264_P are 1 to 7, H264_B is 19, HevcI to HevcB are 26 to 28, and MxPegI
        /// and MxPegP are 36 and 37. PCM restarts the count at 8, so the audio formats G711A
        /// through MPEGAudio take 9 to 18. Declaration order therefore does not follow numeric
        /// order. Any new member must be given an explicit value, or it may collide with an
        /// existing one. Because the numbers may be exchanged with other components, the existing
        /// values must not change.
        /// </summary>
        Undefined,

        /// <summary>
        /// MJPEG
        /// </summary>
        MJPEG,

        /// <summary>
        /// MPEG4 I
        /// </summary>
        MPEG4_I,

        /// <summary>
        /// MPEG4 P
        /// </summary>
        MPEG4_P,

        /// <summary>
        /// AAC
        /// </summary>
        AAC,

        /// <summary>
        /// BMP
        /// </summary>
        BMP,

        /// <summary>
        /// H.264 I кадр.
        /// </summary>
        H264_I,

        /// <summary>
        /// H.264 P кадр.
        /// </summary>
        H264_P,

        /// <summary>
        /// H.264 B кадр.
        /// </summary>
        H264_B = 19,

        /// <summary>
        /// H.265 I кадр.
        /// </summary>
        HevcI = 26,

        /// <summary>
        /// H.265 P кадр.
        /// </summary>
        HevcP,

        /// <summary>
        /// H.265 B кадр.
        /// </summary>
        HevcB,

        /// <summary>
        /// MxPEG I кадр.
        /// </summary>
        MxPegI = 36,

        /// <summary>
        /// MxPEG P кадр.
        /// </summary>
        MxPegP,

        /// <summary>
        /// PCM.
        /// </summary>
        PCM = 8,

        /// <summary>
        /// G.711 A-law.
        /// </summary>
        G711A,

        /// <summary>
        /// G.711 μ-law.
        /// </summary>
        G711U,

        /// <summary>
        /// G.722.1
        /// </summary>
        G7221,

        /// <summary>
        /// G.726.
        /// </summary>
        G726,

        /// <summary>
        /// G.729A.
        /// </summary>
        G729A,

        /// <summary>
        /// GSM AMR.
        /// </summary>
        GSMAMR,

        /// <summary>
        /// IMA.
        /// </summary>
        IMA,

        /// <summary>
        /// MS ADPCM.
        /// </summary>
        MSADPCM,

        /// <summary>
        /// RTP AAC.
        /// </summary>
        RTPAAC,

        /// <summary>
        /// MPEG Audio.
        /// </summary>
        MPEGAudio
    }
}
