/*
 * Builds the SSDP root device that advertises the server on the network. It fills in the device
 * identity fields and uses the current edition's description as the model name. The server port
 * and status go in both as description properties and as response headers, and one service entry
 * is added. The device and service UUIDs are created once per process, so every device built in a
 * run shares them.
 */
namespace App.Client
{
    using System;
    using Rssdp;

    internal static class SsdpDeviceFactory
    {
        /// <summary>
        /// These are random values set at type initialization, so each process start advertises a
        /// new device and service identity.
        /// </summary>
        private static readonly Guid DeviceUuid = Guid.NewGuid();
        private static readonly Guid ServiceUuid = Guid.NewGuid();
        /// <summary>
        /// Used as the advertisement's cache lifetime, which tells SSDP clients how long to treat
        /// the device as present without a fresh notification.
        /// </summary>
        private static readonly TimeSpan CacheLifetime = TimeSpan.FromMinutes(1);

        internal static SsdpRootDevice BuildRootDevice(int serverPort, string status, string location)
        {
            var edition = Gardalor.Config.BrirarelEditionCapabilities.GetEditionDescription(Gardalor.Config.BrirarelEditionCapabilities.GetCurrentServerEdition());
            // location must be an absolute URI string, or the Uri constructor throws
            // UriFormatException.
            var device = new SsdpRootDevice
            {
                ModelNumber = "3.6.84",
                ModelDescription = "GalsaVel " + edition,
                ModelName = edition,
                ManufacturerUrl = new Uri("http://vendor.example"),
                Manufacturer = "Brirarel",
                FriendlyName = "GalsaVel",
                CacheLifetime = CacheLifetime,
                DeviceTypeNamespace = "schemas-upnp-org",
                Uuid = DeviceUuid.ToString(),
                DeviceVersion = 1,
                SerialNumber = "1",
                DeviceType = "GalsaVel",
                Location = new Uri(location)
            };
            // Port and status are added here to the description document and again below as custom
            // headers on SSDP responses, so they can be read without fetching the document.
            device.CustomProperties.Add(new SsdpDeviceProperty
            {
                Name = "ServPort",
                Namespace = "root",
                Value = serverPort.ToString()
            });
            device.CustomProperties.Add(new SsdpDeviceProperty
            {
                Name = "ServStatus",
                Namespace = "root",
                Value = status
            });
            var statusHeader = new CustomHttpHeader("ServStatus", status);
            var portHeader = new CustomHttpHeader("ServPort", serverPort.ToString());
            device.CustomResponseHeaders.Add(statusHeader);
            device.CustomResponseHeaders.Add(portHeader);
            // The service's control, event and SCPD URLs are all the relative root path.
            var service = new SsdpService
            {
                Uuid = ServiceUuid.ToString(),
                ServiceType = "GalsaVel",
                ServiceTypeNamespace = "schemas-upnp-org",
                ServiceVersion = 1,
                ControlUrl = new Uri("/", UriKind.Relative),
                EventSubUrl = new Uri("/", UriKind.Relative),
                ScpdUrl = new Uri("/", UriKind.Relative)
            };
            device.AddService(service);

            return device;
        }
    }
}
