namespace ArchiveEpisodesAgent.WebSockets
{
    /// <summary>
    /// Бинарные WebSocket-сообщения: длина сообщения не превышает 127 байт.
    /// В случае, если длина сообщения не помещается в 6 бит - длина записывается после основного пакета сообщения, 
    /// где первые 8 бит - длина сообщения в байтах (55-40 будет числом от 0 до 255)
    /// </summary>
    public enum MessageCode
    {
        /// <summary>
        /// Bit 5: Do not read packet tail (keep alive message, there are no packets stream data)
        /// </summary>
        OkWithEmptyBody,
        /// <summary>
        /// Do read packet tail
        /// </summary>
        OkWithJsonBody,
        /// <summary>
        /// Do read packet tail
        /// </summary>
        Error,
        /// <summary>
        /// Do read packet tail
        /// </summary>
        ForbiddenError,
        /// <summary>
        /// Do read packet tail
        /// </summary>
        VideoFrame,
        /// <summary>
        /// Do read packet tail
        /// </summary>
        EndOfArchive,
        /// <summary>
        /// Do read packet tail
        /// </summary>
        SoundFrame,
        /// <summary>
        /// Do read packet tail
        /// </summary>
        RequestFromServer
    }
}
