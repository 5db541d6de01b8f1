namespace ArchiveStorage
{
    /// <summary>
    /// Archive status information.
    /// </summary>
    internal interface IChannelModeProvider
    {
        /// <summary>
        /// Archive mode.
        /// </summary>
        Gardalor.Config.ChannelArchiveModes GetChannelArchiveMode(ArchiveCommon.ArchiveKey channel);
    }
}
