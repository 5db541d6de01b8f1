namespace EventUtilities
{
    public interface IServerConfigProviderSource
    {
        IServerConfigProvider GetProvider();
    }
}
