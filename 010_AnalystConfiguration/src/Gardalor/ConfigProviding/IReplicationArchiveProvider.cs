namespace Gardalor.ConfigProviding
{
    public interface IReplicationArchiveProvider
    {
    }
}
