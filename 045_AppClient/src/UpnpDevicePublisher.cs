/*
 * Announces this server over UPnP on each unicast address that the network interfaces provider
 * reports, with one UpnpPublisher per address. Start builds the instance and publishes at once.
 * Each address gets its own free port from the application's port allocator. A failure on one
 * address is logged and skipped, so the other addresses still publish. All publishers share one
 * cancellation token, and Dispose cancels it before disposing each publisher and emptying the
 * list.
 */
using System.Collections.Generic;
using System.Threading;
using Gardalor.Upnp.Interfaces;

namespace App.Client
{
    internal sealed class UpnpDevicePublisher : System.IDisposable
    {
        private readonly int serverPort;
        private readonly string serverName;
        private readonly List<UpnpPublisher> publishers = new List<UpnpPublisher>();
        /// <summary>
        /// The single token handed to every publisher created in AddPublisher, so one Cancel in
        /// Dispose reaches all of them.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private readonly IMulticastNetworkInterfacesProvider networkInterfacesProvider = new Gardalor.Util.MulticastNetworkInterfacesProvider();

        private bool isStarted;

        private UpnpDevicePublisher(int serverPort, string serverName)
        {
            this.serverPort = serverPort;
            this.serverName = serverName;
        }

        /// <summary>
        /// Callers only get an instance that is already publishing on every address that succeeded.
        /// </summary>
        public static UpnpDevicePublisher Start(int serverPort, string serverName)
        {
            var publisher = new UpnpDevicePublisher(serverPort, serverName);
            publisher.StartPublishing();
            return publisher;
        }

        public void Dispose()
        {
            // Cancelling first signals all publishers through the shared token before any of them
            // is disposed.
            this.cancellationTokenSource.Cancel();

            foreach (var publisher in new List<UpnpPublisher>(this.publishers))
            {
                publisher.Dispose();
            }

            this.publishers.Clear();
        }

        private void StartPublishing()
        {
            // Guards against a second pass adding a duplicate publisher for every address.
            if (this.isStarted)
            {
                throw new System.InvalidOperationException("The server is already running");
            }

            this.isStarted = true;

            foreach (var address in this.networkInterfacesProvider.GetAvailableUnicastAddresses())
            {
                this.AddPublisher(address.ToString());
            }
        }

        private void AddPublisher(string address)
        {
            try
            {
                // When no port is free, only this address is skipped; the loop in StartPublishing
                // carries on with the next one.
                if (!AppServices.PortAllocator.TryGetFreePort(out var port))
                {
                    AppServices.LogManager.GetLogger().Info($"Publishing the device at {address} failed, could not get the port");
                    return;
                }

                var publisher = UpnpPublisher.Create(address, port, this.serverPort, this.serverName, this.cancellationTokenSource.Token);
                this.publishers.Add(publisher);
            }
            catch (System.Exception exception)
            {
                // Exceptions are caught per address, so one failing interface doesn't abort
                // publishing on the others.
                AppServices.LogManager.GetLogger().Warn(exception, "Error adding Publisher");
            }
        }
    }
}
