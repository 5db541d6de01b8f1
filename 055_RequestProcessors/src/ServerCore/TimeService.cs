using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace ServerCore
{
    /// <summary>The machine's clock: set it, or set it from another server's time (SNTP, port 123).</summary>
    public class TimeService
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct TimeVal
        {
            public long Seconds;
            public long Microseconds;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int settimeofday(ref TimeVal time, IntPtr zone);

        /// <summary>Sets the system clock; SynchronizeSystemTimeException when the system refuses.</summary>
        public void SetSystemTime(DateTime time)
        {
            var ticks = time.ToUniversalTime().Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
            var value = new TimeVal { Seconds = ticks / TimeSpan.TicksPerSecond, Microseconds = ticks % TimeSpan.TicksPerSecond / 10 };
            int result;
            try
            {
                result = settimeofday(ref value, IntPtr.Zero);
            }
            catch (Exception exc)
            {
                throw new SynchronizeSystemTimeException("The system clock cannot be set", exc);
            }
            if (result != 0)
                throw new SynchronizeSystemTimeException("The system clock cannot be set (error " + Marshal.GetLastWin32Error() + ")");
        }

        /// <summary>Asks the server's time over SNTP and sets the clock to it.</summary>
        public void SynchronizeWithServer(string serverAddress)
        {
            SetSystemTime(GetServerTime(serverAddress, 5000));
        }

        /// <summary>The time of an SNTP server (UTC); SynchronizeSystemTimeException when it does not answer.</summary>
        public static DateTime GetServerTime(string serverAddress, int timeoutMs)
        {
            var packet = new byte[48];
            packet[0] = 0x1B; // version 3, client mode
            try
            {
                using (var udp = new UdpClient())
                {
                    udp.Client.ReceiveTimeout = timeoutMs;
                    udp.Connect(serverAddress, 123);
                    udp.Send(packet, packet.Length);
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    packet = udp.Receive(ref remote);
                }
            }
            catch (SocketException exc)
            {
                throw new SynchronizeSystemTimeException("The time server " + serverAddress + " does not answer", exc);
            }
            if (packet.Length < 48)
                throw new SynchronizeSystemTimeException("The time server " + serverAddress + " answered " + packet.Length + " bytes");
            ulong seconds = (ulong)packet[40] << 24 | (ulong)packet[41] << 16 | (ulong)packet[42] << 8 | packet[43];
            ulong fraction = (ulong)packet[44] << 24 | (ulong)packet[45] << 16 | (ulong)packet[46] << 8 | packet[47];
            var ms = seconds * 1000 + fraction * 1000 / 0x100000000UL;
            return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ms);
        }
    }
}
