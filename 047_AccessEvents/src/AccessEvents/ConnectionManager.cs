/*
 * Builds a DeviceClient from the base URL and access token in the general settings, then logs it
 * in. ConnectWithRetryAsync calls CreateClientAsync in a loop, logs each failure, waits a minute
 * and tries again until a login succeeds.
 */
using System;
using PluginContracts;
using System.Threading;
using System.Threading.Tasks;
using ZkBioSecurity.Settings.GeneralSettings;

namespace AccessEvents
{
    public class ConnectionManager
    {
        private readonly ZkBioSecurityGeneralSettings _generalSettings;

        public ConnectionManager(ZkBioSecurityGeneralSettings generalSettings)
        {
            _generalSettings = generalSettings;
        }
		
		/// **
		/// ** Login to the server and create a client
		/// **
		/// ** Returns an instance of a client for HTTP requests.
		/// **
		public async Task<DeviceClient> CreateClientAsync(
			CancellationToken cancellationToken)
		{
			// Stops before any client is built if cancellation was already requested.
			cancellationToken.ThrowIfCancellationRequested();
			
			var baseUrl = _generalSettings.BaseHttpUrl;
			var accessToken = _generalSettings.AccessToken;
			
			var deviceClient = new DeviceClient(baseUrl, accessToken);
				
			// The client is returned only after login completes, and a login failure goes to the
			// caller.
			await deviceClient
				.LoginAsync(cancellationToken);

			return deviceClient;
		}

		/// **
		/// ** Creates a client, retrying every minute until it succeeds or is cancelled
		/// **
		internal async Task<DeviceClient> ConnectWithRetryAsync(
			CancellationToken cancellationToken)
		{
			while (!cancellationToken.IsCancellationRequested)
			{				
				try
				{	
					var deviceClient = await CreateClientAsync(cancellationToken);
							
					IntegrationPlugin
						.GetHost()
						.LogInfo("ZkBioSecurity. Successful client connected to " + _generalSettings.BaseHttpUrl);

					return deviceClient;
				}
				catch (Exception caughtException)
				{
					IntegrationPlugin
						.GetHost()
						.LogError(caughtException, "ZkBioSecurity. Connection error to " + _generalSettings.BaseHttpUrl + ".");

					// This wait sits inside the catch block, so a cancellation during the wait
					// ends the method instead of being logged and retried.
					await Task.Delay(60 * 1000, cancellationToken);
				}
			}

			// Reached when the loop check finds cancellation requested after a full wait.
			throw new OperationCanceledException();
		}
    }
}
