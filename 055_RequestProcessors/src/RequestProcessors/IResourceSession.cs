/*
 * Disposable session contract: async connect and disconnect, opening named watchdog resources, and
 * status text.
 */
namespace RequestProcessors
{
	using System;
	using System.Threading.Tasks;
	using Logging;

	public interface IResourceSession : IAnalyticsLifecycle, IDisposable
	{
		IWatchdogClient OpenResource(string name);

		Task ConnectAsync();

		Task DisconnectAsync();

		string GetStatusText();
	}
}
