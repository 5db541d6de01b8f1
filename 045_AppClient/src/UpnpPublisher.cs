/*
 * Advertises the server over UPnP. Publish builds the root device and serves its description over
 * HTTP at a location made from the address and port. It then hands the device to the SSDP
 * publisher, which re-notifies every 30 seconds. Dispose uses rootDevice, so Publish must have run
 * first.
 */
namespace App.Client
{
    using System;
    using System.Net;
    using System.Threading;
    using AppServices;
    using Rssdp;

    internal sealed class UpnpPublisher : IDisposable
    {
        private readonly UpnpHttpServer httpServer;
        private readonly SsdpDevicePublisher publisher;
        private SsdpRootDevice rootDevice;

        /// <summary>
        /// address is not read here; only Publish uses it.
        /// </summary>
        public UpnpPublisher(string address)
        {
            httpServer = new UpnpHttpServer();
            publisher = new SsdpDevicePublisher
            {
                NotificationBroadcastInterval = TimeSpan.FromSeconds(30)
            };
        }

        public static UpnpPublisher Create(string address, int httpPort, int serverPort, string status, CancellationToken stopToken)
        {
            var upnpPublisher = new UpnpPublisher(address);
            upnpPublisher.Publish(address, httpPort, serverPort, status, stopToken);

            return upnpPublisher;
        }

        public void Publish(string address, int httpPort, int serverPort, string status, CancellationToken stopToken)
        {
            var host = address;
            // An IPv6 literal must be bracketed in a URL host. IPAddress.Parse throws
            // FormatException if address is not an IP literal.
            if (IPAddress.Parse(address).AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                host = "[" + address + "]";
            }

            var location = $"http://{host}:{httpPort}/upnp/";
            rootDevice = SsdpDeviceFactory.BuildRootDevice(serverPort, status, location);
         string description = rootDevice.ToDescriptionDocument();
         // Rewrites the root namespace declaration from the UPnP device URN to "root", the
         // Namespace given to the custom properties.
         description = description.Replace(":root=\"urn:schemas-upnp-org:device-1-0\"", ":root=\"root\"");
            httpServer.StartListening(stopToken, description, location);
            publisher.AddDevice(rootDevice);
            LogManager.GetLogger().Info("Publication at: " + location);
        }

        public void Dispose()
        {
            LogManager.GetLogger().Info($"Delete to the address: {rootDevice.Location}");
            httpServer.Dispose();
            publisher.RemoveDevice(rootDevice);
            publisher.Dispose();
        }
    }
}
