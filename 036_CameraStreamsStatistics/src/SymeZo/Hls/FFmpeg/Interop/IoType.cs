namespace SymeZo.Hls.FFmpeg.Interop
{
    internal enum IoType
    {
        Misc = 0,     ///> любая операция ввода-вывода
        /// <summary>
        /// The value 1 is skipped, so these numbers must keep matching the native side.
        /// </summary>
        Chunk = 2,    ///> чтение данных сегмента
        Playlist = 3  ///> чтение списка сегментов
    };
}
