namespace Gardalor.Config
{
    /// <summary>
    /// How a channel is archived: the standard way, or limited (thinned beyond the server's rules).
    /// </summary>
    public enum ChannelArchiveModes
    {
        Standart = 0,
        Limited = 1
    }
}
