/*
 * Update-context lifecycle handler whose start, stop and reset do nothing; stopping completes at
 * once.
 */
using System.Threading.Tasks;

namespace AnalystConfiguration
{
	internal class NoOpLifecycleHandler : ServiceLifecycle.ConfigUpdateContext
	{
		public void Start()
		{
		}

		public Task StopAsync()
		{
			return Task.CompletedTask;
		}

		public void Reset()
		{
		}
	}
}
