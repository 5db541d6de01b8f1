namespace RequestProcessors
{
    internal static class StreamFrameReaderExtensions
    {
        /// <summary>The next frame of the stream (null at its end), as the reader's GetNextData gives it.</summary>
        public static DataChunk<byte> ReadFrame(this StreamFrameReader reader) => reader.GetNextData();

        /// <summary>The chunk's data in an array of its own.</summary>
        public static byte[] GetBytes(this DataChunk<byte> chunk) => chunk.CollectData();
    }
}
