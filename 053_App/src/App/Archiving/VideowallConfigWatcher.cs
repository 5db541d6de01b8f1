/*
 * Keeps a local copy of the videowall configuration by polling the server about once a second on a
 * long-running task started in the constructor. A fetched config replaces the current one and is
 * passed to registered handlers only when its ChangeTime is newer. Dispose sets a flag that ends
 * the loop, stops notifications and makes SaveConfig do nothing; FetchConfig and GetCurrentConfig
 * still work afterwards.
 */
extern alias a010;
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace App.Archiving
{
	internal class VideowallConfigWatcher : AppServices.VideowallConfigSourceBase, IDisposable
	{
		private event Action<a010::Gardalor.ClientServer.Videowall.VideowallConfig> configChanged;
		/// <summary>
		/// Volatile so the polling thread sees the flag set by Dispose without a lock.
		/// </summary>
		private volatile bool disposed;
		private a010::Gardalor.ClientServer.Videowall.VideowallConfig currentConfig;
		private readonly Gardalor.ConfigProviding.ConfigProvider configProvider;

		public void AddConfigChangedHandler(Action<a010::Gardalor.ClientServer.Videowall.VideowallConfig> handler)
		{
			configChanged += handler;
		}
		public void RemoveConfigChangedHandler(Action<a010::Gardalor.ClientServer.Videowall.VideowallConfig> handler)
		{
			configChanged -= handler;
		}

		public VideowallConfigWatcher(AuthInfo authInfo, ServerUrls connectedServerUrls)
		{
			if (authInfo == null)
			{
				throw new ArgumentNullException("authInfo");
			}
			if (connectedServerUrls == null)
			{
				throw new ArgumentNullException("connectedServerUrls");
			}
			configProvider = new Gardalor.ConfigProviding.ConfigProvider(connectedServerUrls, authInfo);
			Task.Factory.StartNew(PollConfig, TaskCreationOptions.LongRunning);
		}
		public void Dispose()
		{
			disposed = true;
		}
		public a010::Gardalor.ClientServer.Videowall.VideowallConfig FetchConfig()
		{
			try
			{
				return configProvider.GetVideowallConfig();
			}
			catch (ConfigProviderException ex)
			{
				AppServices.ErrorLogger.LogError(ex, ex.Message);
				// Provider errors are logged and turned into null, which the poll loop skips.
				return null;
			}
		}
		public a010::Gardalor.ClientServer.Videowall.VideowallConfig GetCurrentConfig()
		{
			return currentConfig;
		}
		public void SaveConfig(a010::Gardalor.ClientServer.Videowall.VideowallConfig config)
		{
			if (disposed)
			{
				return;
			}
			try
			{
				configProvider.SaveVideowallConfig(config);
			}
			catch (ConfigProviderException ex)
			{
				AppServices.ErrorLogger.LogError(ex, ex.Message);
			}
		}
		private void PollConfig()
		{
			while (!disposed)
			{
				try
				{
					a010::Gardalor.ClientServer.Videowall.VideowallConfig videowallConfig = FetchConfig();
					if (videowallConfig == null)
					{
						// Continue still runs the finally block, so a failed fetch also waits one
						// second before the next try.
						continue;
					}

					a010::Gardalor.ClientServer.Videowall.VideowallConfig videowallConfig2 = currentConfig;
					// Accepts only a strictly later ChangeTime. An equal or older timestamp is
					// ignored even if the content differs.
					if (videowallConfig2 == null || videowallConfig2.ChangeTime < videowallConfig.ChangeTime)
					{
						currentConfig = videowallConfig;
						RaiseConfigChanged(videowallConfig);
					}
				}
				catch (Exception ex)
				{
					AppServices.ErrorReporting.ErrorReporter.Report(ex, "3bfda410-06b3-4598-8deb-fcd83e75e290");
				}
				finally
				{
					// Sleeping in finally limits retries to one per second even after exceptions,
					// and means Dispose can take up to about a second to end the loop.
					Thread.Sleep(1000);
				}
			}
		}
		private void RaiseConfigChanged(a010::Gardalor.ClientServer.Videowall.VideowallConfig config)
		{
			if (!disposed)
			{
				this.configChanged?.Invoke(config);
			}
		}
	}
}
