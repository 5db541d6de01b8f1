namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>
    /// Watches the other servers of the cluster; the server resolves it at start so it runs.
    /// </summary>
    public interface IClusterMonitor
    {
    }
}
