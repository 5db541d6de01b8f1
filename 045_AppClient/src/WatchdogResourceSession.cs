using System;
using System.Threading.Tasks;

namespace App.Client
{
	/// <summary>
	/// The server's watchdog as 055's request processors stop and start it (the server install stops it while
	/// the updater runs): the host's watchdog device.
	/// </summary>
	internal class WatchdogResourceSession : RequestProcessors.IResourceSession
	{
		private readonly aXDAXIdGllOaXcuGlAAu.IWatchdogDevice watchdog;

		public WatchdogResourceSession(aXDAXIdGllOaXcuGlAAu.IWatchdogDevice watchdog)
		{
			this.watchdog = watchdog;
		}

		public Task ConnectAsync() => watchdog.StartAsync();

		public Task DisconnectAsync() => watchdog.StopAsync();

		public string GetStatusText() => watchdog.FindWatchdogPort();

		/// <summary>A port's client in 055's form is not joined to the host's board client.</summary>
		public RequestProcessors.IWatchdogClient OpenResource(string name) =>
			throw new NotSupportedException("The watchdog port client is not joined to the request processors: " + name);

		public void Dispose()
		{
		}
	}
}
