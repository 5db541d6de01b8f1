// Stand-in for the Rssdp library's SsdpDevicePublisher: announces devices (NOTIFY ssdp:alive /
// ssdp:byebye) and answers M-SEARCH requests on the SSDP multicast group. Multicast is sent with
// TTL 0, so it never leaves this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Rssdp
{
    public class SsdpDevicePublisher : IDisposable
    {
        public static IPAddress MulticastAddress = IPAddress.Parse("239.255.255.250");
        public static int MulticastPort = 1900;

        private readonly object _sync = new object();
        private readonly List<SsdpRootDevice> _devices = new List<SsdpRootDevice>();
        private UdpClient _socket;
        private Timer _timer;
        private bool _disposed;

        public TimeSpan NotificationBroadcastInterval { get; set; } = TimeSpan.FromSeconds(30);

        public IReadOnlyList<SsdpRootDevice> Devices
        {
            get { lock (_sync) return _devices.ToList(); }
        }

        public void AddDevice(SsdpRootDevice device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            lock (_sync)
            {
                if (_disposed)
                    throw new ObjectDisposedException(nameof(SsdpDevicePublisher));
                if (_devices.Contains(device))
                    return;
                _devices.Add(device);
                EnsureStarted();
            }
            Notify(device, "ssdp:alive");
        }

        public void RemoveDevice(SsdpRootDevice device)
        {
            bool removed;
            lock (_sync)
                removed = _devices.Remove(device);
            if (removed)
                Notify(device, "ssdp:byebye");
        }

        public void Dispose()
        {
            SsdpRootDevice[] devices;
            lock (_sync)
            {
                if (_disposed)
                    return;
                _disposed = true;
                devices = _devices.ToArray();
            }
            foreach (var device in devices)
                Notify(device, "ssdp:byebye");
            lock (_sync)
            {
                _devices.Clear();
                _timer?.Dispose();
                _socket?.Close();
                _socket = null;
            }
        }

        private void EnsureStarted()
        {
            if (_socket != null)
                return;
            var socket = new UdpClient();
            socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Client.Bind(new IPEndPoint(IPAddress.Any, MulticastPort));
            socket.JoinMulticastGroup(MulticastAddress, IPAddress.Loopback);
            socket.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 0);
            socket.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, true);
            _socket = socket;
            _socket.BeginReceive(OnReceive, socket);
            _timer = new Timer(_ => Broadcast(), null, NotificationBroadcastInterval, NotificationBroadcastInterval);
        }

        private void Broadcast()
        {
            foreach (var device in Devices)
                Notify(device, "ssdp:alive");
        }

        private void OnReceive(IAsyncResult result)
        {
            var socket = (UdpClient)result.AsyncState;
            IPEndPoint remote = null;
            byte[] data;
            try
            {
                data = socket.EndReceive(result, ref remote);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                data = null;
            }

            if (data != null)
                Answer(Encoding.ASCII.GetString(data), remote);

            try
            {
                socket.BeginReceive(OnReceive, socket);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Answers an M-SEARCH with one unicast response per matching target (ssdp:all matches
        /// every target of every device).
        /// </summary>
        private void Answer(string request, IPEndPoint remote)
        {
            var lines = request.Split(new[] { "\r\n" }, StringSplitOptions.None);
            if (lines.Length == 0 || !lines[0].StartsWith("M-SEARCH", StringComparison.OrdinalIgnoreCase))
                return;
            var searchTarget = lines.Select(l => l.Split(new[] { ':' }, 2))
                .Where(p => p.Length == 2 && p[0].Trim().Equals("ST", StringComparison.OrdinalIgnoreCase))
                .Select(p => p[1].Trim()).FirstOrDefault();
            if (string.IsNullOrEmpty(searchTarget))
                return;

            foreach (var device in Devices)
            {
                foreach (var target in device.Targets())
                {
                    if (searchTarget != "ssdp:all" && searchTarget != target.Key)
                        continue;
                    var response = new StringBuilder()
                        .Append("HTTP/1.1 200 OK\r\n")
                        .Append("CACHE-CONTROL: max-age=").Append((int)device.CacheLifetime.TotalSeconds).Append("\r\n")
                        .Append("EXT:\r\n")
                        .Append("LOCATION: ").Append(device.Location).Append("\r\n")
                        .Append("ST: ").Append(target.Key).Append("\r\n")
                        .Append("USN: ").Append(target.Value).Append("\r\n");
                    foreach (var header in device.CustomResponseHeaders)
                        response.Append(header.Name).Append(": ").Append(header.Value).Append("\r\n");
                    Send(response.Append("\r\n").ToString(), remote);
                }
            }
        }

        private void Notify(SsdpRootDevice device, string kind)
        {
            foreach (var target in device.Targets())
            {
                var message = new StringBuilder()
                    .Append("NOTIFY * HTTP/1.1\r\n")
                    .Append("HOST: ").Append(MulticastAddress).Append(':').Append(MulticastPort).Append("\r\n")
                    .Append("NT: ").Append(target.Key).Append("\r\n")
                    .Append("NTS: ").Append(kind).Append("\r\n")
                    .Append("USN: ").Append(target.Value).Append("\r\n");
                if (kind == "ssdp:alive")
                {
                    message.Append("CACHE-CONTROL: max-age=").Append((int)device.CacheLifetime.TotalSeconds).Append("\r\n")
                        .Append("LOCATION: ").Append(device.Location).Append("\r\n");
                }
                Send(message.Append("\r\n").ToString(), new IPEndPoint(MulticastAddress, MulticastPort));
            }
        }

        private void Send(string message, IPEndPoint target)
        {
            UdpClient socket;
            lock (_sync)
                socket = _socket;
            if (socket == null)
                return;
            var bytes = Encoding.ASCII.GetBytes(message);
            try
            {
                socket.Send(bytes, bytes.Length, target);
            }
            catch (SocketException)
            {
                // A failed announcement is repeated by the next broadcast.
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
