/*
 * Sends watchdog commands over a serial port and reports failures through the StatusChanged event.
 * Each public method gets a packet from the command builder, sends it through a shared retry loop,
 * and inspects the result. A failed send raises StatusChanged with the matching command type.
 * Failures end the call quietly, except for the info request, which also throws.
 */
using Gardalor.ClientServer.Watchdog;
using MelteRo.Watchdog;
using aXDAXIdGllOaXcuGlAAu;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace App.Client
{
    class WatchdogClient :  IWatchdogClient
    {
        readonly ICommandSender _WatchdogSerialPort;
        readonly WatchdogConfig _Config;
        readonly WatchdogCommandBuilder _CommandBuilder;
        readonly string _PortName;

        public string Name() => _PortName;
        
        public event EventHandler<WatchdogCommandEventArgs> StatusChanged;

        public WatchdogClient(string portName, WatchdogConfig config, WatchdogCommandBuilder commandBuilder)
        {
            _PortName = portName;
            _Config = config;
            _CommandBuilder = commandBuilder;

            var logger = new WatchdogCommandManager();
            // The client creates and owns its port here, so every command from this instance goes
            // through this one port object.
            _WatchdogSerialPort = new WatchdogPort(portName, logger);
        }


        public async Task SendPingAsync(byte commandCode, CancellationToken cancellationToken = default)
        {
            var packet = _CommandBuilder.BuildSetValueCommand(commandCode);
            // Ping failure is signalled only by the Alive event; the caller's task still completes
            // normally.
            if (!(await SendCommandAsync(_Config.GetRetryCount(), packet, cancellationToken)).Success)
                StatusChanged?.Invoke(this, new WatchdogCommandEventArgs(WatchdogCommandType.Alive));
        }
        public async Task SendStopAsync(CancellationToken cancellationToken = default)
        {
            var packet = _CommandBuilder.BuildShortCommandTwo();
            if (!(await SendCommandAsync(_Config.GetRetryCount(), packet, cancellationToken)).Success)
                StatusChanged?.Invoke(this, new WatchdogCommandEventArgs(WatchdogCommandType.Stop));
        }
        public async Task SendResetAsync(CancellationToken cancellationToken = default)
        {
            var packet = _CommandBuilder.BuildShortCommandThree();
            if (!(await SendCommandAsync(_Config.GetRetryCount(), packet, cancellationToken)).Success)
                StatusChanged?.Invoke(this, new WatchdogCommandEventArgs(WatchdogCommandType.Reset));
        }
        public async Task<WatchdogInfo> RequestInfoAsync(CancellationToken cancellationToken = default)
        {
            var packet = _CommandBuilder.BuildShortCommandFour();
            // Unlike the other commands, this makes exactly one attempt, with a fixed 1000 ms
            // timeout, and ignores the configured retry values.
            var result = await SendCommandWithRetryAsync(1, 1000, 1000, packet, cancellationToken);
            if (!result.Success)
            {
                StatusChanged?.Invoke(this, new WatchdogCommandEventArgs(WatchdogCommandType.GetInfo));
                throw new WatchdogException("Error occured while executing InfoRequest command.");
            }
            return result.Response.GetInfo();
        }
        public async Task<bool> GetResetStatusAsync(CancellationToken cancellationToken = default)
        {
            var packet = _CommandBuilder.BuildShortCommandFive();
            var result = await SendCommandAsync(_Config.GetRetryCount(), packet, cancellationToken);
            if (!result.Success)
            {
                StatusChanged?.Invoke(this, new WatchdogCommandEventArgs(WatchdogCommandType.GetResetStatus));
                // A failed exchange also returns false, so callers cannot tell it apart from a
                // device that reports no reset.
                return false;
            }
            return result.Response.GetResetStatus();
        }

        /// <summary>
        /// The configured retry count becomes the attempt count. The read timeout limits each
        /// attempt, and the connect timeout is the pause after an Error response.
        /// </summary>
        private async Task<CommandResult> SendCommandAsync(int watchdogId, byte[] payload, CancellationToken cancellationToken)
            => await SendCommandWithRetryAsync(watchdogId, _Config.GetReadTimeout(), _Config.GetConnectTimeout(), payload, cancellationToken);

        private async Task<CommandResult> SendCommandWithRetryAsync(int maxAttempts, int timeoutMs, int retryDelayMs, byte[] payload, CancellationToken cancellationToken)
        {
            // With maxAttempts of 0 the loop is skipped and a failed result is returned at once.
            // With 3, up to three exchanges run before giving up.
            for (var i = 0; i < maxAttempts; ++i)
            {
                try
                {
                    var response = await _WatchdogSerialPort.SendCommandAsync(payload, timeoutMs);

                    if (response.GetCommand() != WatchdogCommandType.Error)
                        return new CommandResult(true, response);

                    // The pause only follows an Error reply, and the token is only checked here,
                    // so cancelling during the delay throws out of the loop.
                    await Task.Delay(retryDelayMs, cancellationToken);
                }
                catch (TimeoutException ex)
                {
                    // A timeout is logged and the next attempt starts immediately, without a
                    // delay. Other exceptions propagate to the caller.
                    AppServices.Logger.GetLogger("Watchdog").Error(ex, "Timeout expired");
                }
            }
            return new CommandResult(false, null);
        }

        /// <summary>
        /// Response is null whenever Success is false, so callers read it only after checking
        /// Success.
        /// </summary>
        private class CommandResult
        {
            public bool Success { get; }
            public WatchdogResponse Response { get; }

            public CommandResult(bool success, WatchdogResponse response)
            {
                Success = success;
                Response = response;
            }
        }
    }
}
