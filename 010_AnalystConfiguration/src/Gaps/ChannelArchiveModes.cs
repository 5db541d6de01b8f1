namespace Gardalor.Config
{
    public enum ChannelArchiveModes
    {
    }
}
