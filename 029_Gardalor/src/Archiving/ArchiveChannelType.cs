namespace Gardalor.Archiving
{
    /// <summary>
    /// The archive a playback or recording channel works on.
    /// </summary>
    public enum ArchiveChannelType
    {
        Schedule,
        Motion,
        Sound,
        Export
    }
}
