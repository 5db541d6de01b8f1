// Stand-in for the Rssdp SSDP client library (not available from the package registry): the members
// the camera kit's UPnP finder calls, doing real SSDP over UDP (M-SEARCH, NOTIFY, description XML).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Rssdp.Infrastructure
{
    public static class SsdpConstants
    {
        public const string MulticastLocalAdminAddress = "239.255.255.250";

        public const int MulticastPort = 1900;
    }
}

namespace Rssdp
{
    using Rssdp.Infrastructure;

    /// <summary>A root device description as its description document gives it.</summary>
    public class SsdpDevice
    {
        public string FullDeviceType { get; set; }

        public string FriendlyName { get; set; }

        public string Manufacturer { get; set; }

        public string ModelName { get; set; }

        public string ModelNumber { get; set; }

        public string ModelDescription { get; set; }

        public string SerialNumber { get; set; }

        internal static SsdpDevice Parse(string xml)
        {
            XElement root = XElement.Parse(xml);
            XElement device = root.Elements().FirstOrDefault(e => e.Name.LocalName == "device");
            if (device == null)
            {
                throw new FormatException("No device element in the description document.");
            }

            string Value(string name) => device.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            return new SsdpDevice
            {
                FullDeviceType = Value("deviceType"),
                FriendlyName = Value("friendlyName"),
                Manufacturer = Value("manufacturer"),
                ModelName = Value("modelName"),
                ModelNumber = Value("modelNumber"),
                ModelDescription = Value("modelDescription"),
                SerialNumber = Value("serialNumber")
            };
        }
    }

    /// <summary>A device that answered a search or announced itself.</summary>
    public class DiscoveredSsdpDevice
    {
        public string Usn { get; set; }

        public string NotificationType { get; set; }

        public Uri DescriptionLocation { get; set; }

        public DateTimeOffset AsAt { get; set; }

        /// <summary>Downloads and reads the device description document.</summary>
        public Task<SsdpDevice> GetDeviceInfo()
        {
            return Task.Run(() =>
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return SsdpDevice.Parse(client.DownloadString(DescriptionLocation));
                }
            });
        }
    }

    public class DeviceAvailableEventArgs : EventArgs
    {
        public DeviceAvailableEventArgs(DiscoveredSsdpDevice device, bool isNewlyDiscovered)
        {
            DiscoveredDevice = device;
            IsNewlyDiscovered = isNewlyDiscovered;
        }

        public DiscoveredSsdpDevice DiscoveredDevice { get; private set; }

        public bool IsNewlyDiscovered { get; private set; }
    }

    public class DeviceUnavailableEventArgs : EventArgs
    {
        public DeviceUnavailableEventArgs(DiscoveredSsdpDevice device, bool expired)
        {
            DiscoveredDevice = device;
            Expired = expired;
        }

        public DiscoveredSsdpDevice DiscoveredDevice { get; private set; }

        public bool Expired { get; private set; }
    }

    /// <summary>
    /// Searches for SSDP devices from one local address (M-SEARCH to the SSDP multicast group,
    /// answers gathered for SearchWaitTime) and listens for their NOTIFY announcements.
    /// </summary>
    public class SsdpDeviceLocator : IDisposable
    {
        private readonly IPAddress localAddress;
        private readonly Dictionary<string, DiscoveredSsdpDevice> known = new Dictionary<string, DiscoveredSsdpDevice>();
        private UdpClient listener;
        private Thread listenThread;

        public SsdpDeviceLocator(string localIpAddress)
        {
            localAddress = IPAddress.Parse(localIpAddress);
            SearchWaitTime = TimeSpan.FromSeconds(3);
        }

        public TimeSpan SearchWaitTime { get; set; }

        public event EventHandler<DeviceAvailableEventArgs> DeviceAvailable;

        public event EventHandler<DeviceUnavailableEventArgs> DeviceUnavailable;

        public Task<IEnumerable<DiscoveredSsdpDevice>> SearchAsync()
        {
            return Task.Run(() => Search());
        }

        private IEnumerable<DiscoveredSsdpDevice> Search()
        {
            List<DiscoveredSsdpDevice> found = new List<DiscoveredSsdpDevice>();
            if (localAddress.AddressFamily != AddressFamily.InterNetwork)
            {
                return found;
            }

            using (UdpClient client = new UdpClient(new IPEndPoint(localAddress, 0)))
            {
                string request = "M-SEARCH * HTTP/1.1\r\nHOST: " + SsdpConstants.MulticastLocalAdminAddress + ":" + SsdpConstants.MulticastPort +
                                 "\r\nMAN: \"ssdp:discover\"\r\nMX: " + Math.Max(1, (int)SearchWaitTime.TotalSeconds) + "\r\nST: ssdp:all\r\n\r\n";
                byte[] data = Encoding.ASCII.GetBytes(request);
                client.Send(data, data.Length, new IPEndPoint(IPAddress.Parse(SsdpConstants.MulticastLocalAdminAddress), SsdpConstants.MulticastPort));
                DateTime end = DateTime.UtcNow + SearchWaitTime;
                while (DateTime.UtcNow < end)
                {
                    client.Client.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.UtcNow).TotalMilliseconds);
                    try
                    {
                        IPEndPoint from = null;
                        DiscoveredSsdpDevice device = ParseMessage(Encoding.UTF8.GetString(client.Receive(ref from)), "HTTP/1.1 200");
                        if (device != null && found.All(d => d.Usn != device.Usn))
                        {
                            found.Add(device);
                            Remember(device);
                        }
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                }
            }

            return found;
        }

        public void StartListeningForNotifications()
        {
            if (listener != null || localAddress.AddressFamily != AddressFamily.InterNetwork)
            {
                return;
            }

            UdpClient client = new UdpClient();
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(IPAddress.Any, SsdpConstants.MulticastPort));
            client.JoinMulticastGroup(IPAddress.Parse(SsdpConstants.MulticastLocalAdminAddress), localAddress);
            listener = client;
            listenThread = new Thread(Listen) { IsBackground = true, Name = "SsdpNotifications" };
            listenThread.Start(client);
        }

        public void StopListeningForNotifications()
        {
            UdpClient client = listener;
            listener = null;
            client?.Close();
        }

        private void Listen(object state)
        {
            UdpClient client = (UdpClient)state;
            while (listener == client)
            {
                try
                {
                    IPEndPoint from = null;
                    string message = Encoding.UTF8.GetString(client.Receive(ref from));
                    DiscoveredSsdpDevice device = ParseMessage(message, "NOTIFY");
                    if (device == null)
                    {
                        continue;
                    }

                    if (message.IndexOf("ssdp:byebye", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        lock (known)
                        {
                            known.Remove(device.Usn);
                        }

                        DeviceUnavailable?.Invoke(this, new DeviceUnavailableEventArgs(device, false));
                    }
                    else if (device.DescriptionLocation != null)
                    {
                        DeviceAvailable?.Invoke(this, new DeviceAvailableEventArgs(device, Remember(device)));
                    }
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }

        private bool Remember(DiscoveredSsdpDevice device)
        {
            lock (known)
            {
                bool isNew = !known.ContainsKey(device.Usn);
                known[device.Usn] = device;
                return isNew;
            }
        }

        private static DiscoveredSsdpDevice ParseMessage(string message, string startLine)
        {
            if (!message.StartsWith(startLine, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in message.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(1))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            if (!headers.TryGetValue("USN", out string usn))
            {
                return null;
            }

            headers.TryGetValue("LOCATION", out string location);
            headers.TryGetValue("ST", out string type);
            if (type == null)
            {
                headers.TryGetValue("NT", out type);
            }

            return new DiscoveredSsdpDevice
            {
                Usn = usn,
                NotificationType = type,
                DescriptionLocation = string.IsNullOrEmpty(location) ? null : new Uri(location),
                AsAt = DateTimeOffset.Now
            };
        }

        public void Dispose()
        {
            StopListeningForNotifications();
        }
    }
}
