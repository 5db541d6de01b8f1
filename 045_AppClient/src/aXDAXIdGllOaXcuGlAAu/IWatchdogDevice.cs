using System.Threading.Tasks;

namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>
    /// The server's hardware watchdog: pings the board while the server runs.
    /// </summary>
    internal interface IWatchdogDevice
    {
        Task StartAsync();

        Task StopAsync();

        string FindWatchdogPort();

        IWatchdogClient CreatePort(string portName);
    }
}
