namespace Gardalor
{
    /// <summary>
    /// Перечисление типов аудиовизуальных кадров.
    /// </summary>
    public enum FrameTypes
    {
        /// <summary>
        /// Undefined is 0, the default value of an unset field.
        /// </summary>
        Undefined,
        /// <summary>
        /// Видеокадры.
        /// </summary>
        Picture,
        /// <summary>
        /// Аудиокадры.
        /// </summary>
        Sound,

        /// <summary>
        /// Names of the same two kinds used by the archive: Video and Frame are Picture, Audio is Sound.
        /// </summary>
        Video = Picture,
        Frame = Picture,
        Audio = Sound,

        /// <summary>
        /// A key (independent) video frame, as an archive record header tells it.
        /// </summary>
        I_Frame = 3,

        /// <summary>
        /// Frames as the archive's write statistics count them: from the FFmpeg or the SDK path.
        /// </summary>
        FFmpeg = 4,
        Sdk = 5
    }
}
