/*
 * Drives a hardware watchdog on a serial port when the server settings enable it. StartAsync first
 * checks whether the watchdog reset the machine and publishes a system event if so. It then starts
 * a background loop that pings the device every 15 seconds and arms a watcher for a
 * "disableWatchdog" file in the application folder. Creating that file, calling StopAsync, or a
 * failed Alive command stops the watchdog. Stopping cancels the shared token, which ends the ping
 * loop, and then sends a stop command. Failed commands arrive through the client's StatusChanged
 * event and are reported as not-respond system events.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.IO.Ports;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;
using Watchdog = Gardalor.ClientServer.Watchdog;

namespace App.Client
{
	internal class WatchdogService
        : aXDAXIdGllOaXcuGlAAu.IWatchdogDevice, Abstractions.IServerHost, IDisposable
	{
	    /// <summary>
	    /// Full path of the same file the watcher looks for, so StartAsync can delete a leftover
	    /// copy.
	    /// </summary>
	    private readonly string disableFilePath;
	    private readonly Gardalor.ConfigProviding.ISingleServerConfigReader configReader;
	    private readonly CreatedFileWatcher disableFileWatcher;
	    private WatchdogClient watchdogClient;
	    private Task aliveTask;
	    private readonly Abstractions.ComponentLogger logger = AppServices.Logger.GetLogger("Watchdog");
        private readonly object syncRoot = new object();
	    private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

		public WatchdogService(Gardalor.ConfigProviding.ISingleServerConfigReader configReader)
		{
            this.configReader = configReader;
            var applicationPath = AppServices.ServerPaths.GetApplicationPath();

            this.disableFilePath = Path.Combine(applicationPath, "disableWatchdog");

            this.disableFileWatcher = new CreatedFileWatcher(applicationPath, "disableWatchdog");
            this.disableFileWatcher.AddCreatedHandler(this.OnDisableFileCreated);
		}

		/// <summary>
		/// Returns the running client when the name matches, so a request for its port doesn't open
		/// a second client on it; any other name gets a new client with the default config.
		/// </summary>
		public aXDAXIdGllOaXcuGlAAu.IWatchdogClient CreatePort(string portName) 
            => this.watchdogClient != null && portName == this.watchdogClient.Name() 
                ? this.watchdogClient 
                : new WatchdogClient(portName, WatchdogConfig.CreateDefault(), new WatchdogCommandBuilder());

		public async Task StartAsync()
		{
            // Clearing an existing file first means only a file created after start can stop the
            // watchdog.
            this.DeleteDisableFile(this.disableFilePath);

		    if (this.configReader == null)
		    {
		        this.logger.Error("Can't read server settings for settings up the watchdog");
		        return;
		    }

		    var settings = this.configReader.TryGetServerSettings();
            if (settings == null || !settings.IsWatchdogEnabled)
            {
                this.logger.Info("Watchdog doesn't enabled.");
                return;
            }

			// Cast to byte because SendAliveLoopAsync and SendPingAsync take the interval as a
			// byte.
			var intervalMinutes = (byte)settings.WatchdogStartIntervalMin;
			var portName = settings.WatchdogSerialPortName;

	        this.watchdogClient = new WatchdogClient(portName, WatchdogConfig.CreateDefault(), new WatchdogCommandBuilder());
	        this.watchdogClient.StatusChanged += this.OnWatchdogStatusChanged;

	        // The reset check runs before the first ping is sent.
	        var wasReset = await this.watchdogClient.GetResetStatusAsync(this.cancellationTokenSource.Token);
            this.logger.Info($"Check for computer resetting by watchdog: {wasReset}");
            if (wasReset)
            {
                this.ReportWatchdogReset();
            }

            // The loop runs in the background; StartAsync keeps the task but doesn't await it, so
            // it returns while pinging continues.
            this.aliveTask = Task
				.Run(async () => await this.SendAliveLoopAsync(intervalMinutes, this.cancellationTokenSource.Token));

		    // The watcher is armed only after the loop is running, so a disable request always has
		    // something to stop.
		    this.disableFileWatcher.Start();
            this.logger.Info($"Watchdog started successfully on port {portName} with interval {intervalMinutes} minutes.");
        }

	    public async Task StopAsync()
	    {
		    var client = this.watchdogClient;
	        if (client != null)
	        {
		        // Cancelling ends SendAliveLoopAsync; the stop command uses CancellationToken.None
		        // so the token just cancelled doesn't abort it.
		        this.cancellationTokenSource.Cancel();
	            await client.SendStopAsync(CancellationToken.None);
	            this.watchdogClient = null;
	            this.logger.Info("Watchdog stopped successfully");
	        }
	    }

	    /// <summary>
	    /// Without a running client, probes each serial port in turn with an info request and
	    /// returns the first port that answers.
	    /// </summary>
	    public string FindWatchdogPort()
	    {
	        if (this.watchdogClient != null)
	        {
	            return this.watchdogClient.Name();
	        }

	        try
	        {
	            var portNames = SerialPort.GetPortNames();
	            var commandBuilder = new WatchdogCommandBuilder();
	            foreach (var portName in portNames)
	            {
	                var config = new WatchdogConfig(1000, 0, 1000);
	                var client = new WatchdogClient(portName, config, commandBuilder);
	                try
	                {
	                    // Wait surfaces a failed request as an exception, which the empty catch
	                    // swallows so the next port is tried.
	                    client.RequestInfoAsync(CancellationToken.None)
	                        .Wait();
	                    return portName;
	                }
                    catch (Exception)
	                {
	                }
	            }
	        }
	        catch (Exception exception)
	        {
	            this.logger.Error(exception, "Error occurred while searching watchdog");
	            throw;
	        }

	        // Reached only when no port answered the info request.
	        throw new Watchdog.WatchdogException("watchdog not found");
	    }

	    public void Dispose()
	    {
	        // Only the file watcher is released here; stopping the device is left to StopAsync.
	        this.disableFileWatcher.RemoveCreatedHandler(this.OnDisableFileCreated);
            this.disableFileWatcher.Dispose();
	    }

	    private async Task SendAliveLoopAsync(byte intervalMinutes, CancellationToken cancellationToken)
	    {
	        try
	        {
	            while (!cancellationToken.IsCancellationRequested)
	            {
                    await this.watchdogClient.SendPingAsync(intervalMinutes, cancellationToken);
                    // The 15 s pause is separate from intervalMinutes, which is sent to the
                    // device. Cancellation during the delay throws, and the empty catch ends the
                    // loop quietly.
                    await Task.Delay(15000, cancellationToken);
	            }
	        }
	        catch (Exception)
	        {
	        }
	    }

	    private void ReportWatchdogReset()
	    {
			var resetEvent = new Watchdog.WatchdogResetInvokedEvent();
			var initiator = AppServices.InitiatorConverter.ToEventInitiator(Gardalor.SystemInitiatorTypes.System);
            AppServices.ConfigLockHelper.PublishEvent(CoreEvent.CreateSystemEvent(resetEvent, initiator, EventCategories.System));
		}

	    private void OnWatchdogStatusChanged(object sender, WatchdogCommandEventArgs e)
	    {
	        if (sender is aXDAXIdGllOaXcuGlAAu.IWatchdogClient client)
            {
                // The lock serializes handlers if failures are raised from several threads at
                // once.
                lock (this.syncRoot)
                {
                    this.logger.Error($"Error occured while sending command to Watchdog. Port: {client.Name()}, command: {e.CommandType}");
                    // Only a failed Alive ping stops the watchdog; other failed commands are just
                    // logged and reported.
                    if (e.CommandType == MelteRo.Watchdog.WatchdogCommandType.Alive)
                    {
                        this.StopAfterFailure();
                    }

                    var notRespondEvent = new Watchdog.WatchdogNotRespondEvent();
                    var initiator = AppServices.InitiatorConverter.ToEventInitiator(Gardalor.SystemInitiatorTypes.System);
                    AppServices.ConfigLockHelper.PublishEvent(CoreEvent.CreateSystemEvent(notRespondEvent, initiator, EventCategories.System));
                }
            }
        }

	    private void StopAfterFailure()
	    {
		    // Runs the stop on the thread pool so the event handler, still inside the lock,
		    // doesn't wait on it.
		    Task.Run(this.StopAfterFailureAsync);
	    }

		private void OnDisableFileCreated()
		{
            // The watcher is stopped before the stop is launched, so a second file event can't
            // start another one.
            this.disableFileWatcher.Stop();
            Gardalor.Util.TaskUtility.TaskLauncher.LaunchTask(this.StopAsync, "Exception during task execution");
		}

	    private void DeleteDisableFile(string path)
	    {
	        try
	        {
	            if (File.Exists(path))
	            {
	                File.Delete(path);
                }
	        }
	        catch (Exception exception)
	        {
	            this.logger.Error(exception, "Can't delete disable watchdog file");
	        }
	    }

        private async Task StopAfterFailureAsync()
	    {
	        try
	        {
	            await this.StopAsync();
	        }
	        catch (Exception exception)
	        {
	            // Catching here keeps a failed stop from leaving an unobserved exception on the
	            // pool task.
	            this.logger.Error(exception, "Error occurred while stopping watchdog while reporting about fail watchdog start");
	        }
        }
    }
}
