namespace Gardalor
{
    /// <summary>
    /// Тип пакета данных потока
    /// </summary>
    public enum FrameTypes
    {
        /// <summary>
        /// Zero is the default value, so a frame whose type was never set reads as Undefined.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// видео пакет
        /// </summary>
        Picture = 1,

        /// <summary>
        /// аудио пакет
        /// </summary>
        Sound = 2,
    }
}
