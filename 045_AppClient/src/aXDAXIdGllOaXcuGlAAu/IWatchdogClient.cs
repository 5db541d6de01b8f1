using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.ClientServer.Watchdog;

namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>
    /// The hardware watchdog board on one serial port.
    /// </summary>
    internal interface IWatchdogClient
    {
        string Name();

        event EventHandler<App.Client.WatchdogCommandEventArgs> StatusChanged;

        Task SendPingAsync(byte commandCode, CancellationToken cancellationToken = default);

        Task SendStopAsync(CancellationToken cancellationToken = default);

        Task SendResetAsync(CancellationToken cancellationToken = default);

        Task<WatchdogInfo> RequestInfoAsync(CancellationToken cancellationToken = default);

        Task<bool> GetResetStatusAsync(CancellationToken cancellationToken = default);
    }
}
