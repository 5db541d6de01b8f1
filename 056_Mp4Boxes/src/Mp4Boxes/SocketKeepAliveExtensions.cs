/*
 * Turns on TCP keep-alive for a socket with an optional probe count, idle time and interval,
 * choosing the mechanism once per process in the static constructor. On Linux and macOS it calls
 * libc setsockopt through SocketOptionNative with that platform's option numbers; elsewhere it
 * uses IOControl with KeepAliveValues. IsConnected gives a quick liveness check by polling the
 * socket.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using CrossPlatformSocketOptionName = Basic.Protocols.Tcp.CrossPlatformSocketOptions.LibC.CrossPlatformSocketOptionName;

namespace Mp4Boxes
{
    public static class SocketKeepAliveExtensions
    {
        private static readonly bool useIoControl;
        /// <summary>
        /// Ordered as count, idle time, interval, which the Set helpers read as indexes 0, 1 and 2;
        /// it stays null on the IOControl path.
        /// </summary>
        private static readonly CrossPlatformSocketOptionName[] keepAliveOptions;

        static SocketKeepAliveExtensions()
        {
            // Default for every platform not matched below.
            useIoControl = true;
            try
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    useIoControl = false;
                    keepAliveOptions = new[]
                    {
                        CrossPlatformSocketOptionName.LINUX_TCP_KEEPCNT,
                        CrossPlatformSocketOptionName.LINUX_TCP_KEEPIDLE,
                        CrossPlatformSocketOptionName.LINUX_TCP_KEEPINTVL
                    };
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    useIoControl = false;
                    keepAliveOptions = new[]
                    {
                        CrossPlatformSocketOptionName.OSX_TCP_KEEPCNT,
                        CrossPlatformSocketOptionName.OSX_TCP_KEEPIDLE,
                        CrossPlatformSocketOptionName.OSX_TCP_KEEPINTVL
                    };
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Error while initialize socket extensions");
            }
        }

        public static bool IsConnected(this Socket socket)
        {
            try
            {
                // A 1-microsecond Poll reports readable when data is waiting or when the peer has
                // closed, so readable with nothing available means closed, and not readable means
                // still open.
                return !socket.Poll(1, SelectMode.SelectRead) || socket.Available != 0;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public static void SetKeepAlive(this Socket socket, int keepAliveRetryCount = 0, int keepAliveInterval = 0, int keepAliveTime = 0)
        {
            if (useIoControl)
            {
                // Three 32-bit values: the enable flag 1, keepAliveTime and keepAliveInterval, in
                // the layout of the Windows tcp_keepalive structure, which counts milliseconds.
                // The retry count is ignored here and zeros are passed through as they are.
                byte[] values = new byte[12];
                Array.Copy(BitConverter.GetBytes(1u), 0, values, 0, 4);
                Array.Copy(BitConverter.GetBytes((uint) keepAliveTime), 0, values, 4, 4);
                Array.Copy(BitConverter.GetBytes((uint) keepAliveInterval), 0, values, 8, 4);
                socket.IOControl(IOControlCode.KeepAliveValues, values, null);
                return;
            }

            // Keep-alive is enabled before the tuning options, so a retry count above 127 throws
            // with keep-alive already on and the interval and time left at system defaults. The
            // Linux setsockopt values count seconds.
            EnableKeepAlive(socket);
            SetKeepAliveRetryCount(socket, keepAliveRetryCount);
            SetKeepAliveInterval(socket, keepAliveInterval);
            SetKeepAliveTime(socket, keepAliveTime);
        }

        private static void EnableKeepAlive(this Socket socket)
        {
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
        }

        private static void SetKeepAliveRetryCount(this Socket socket, int value)
        {
            // Zero leaves the system default unchanged.
            if (value == 0)
            {
                return;
            }

            if (value > 127)
            {
                throw new ArgumentOutOfRangeException("keepAliveRetryCountValue");
            }

            SocketOptionNative.SetSocketOption(socket, SocketOptionLevel.Tcp, keepAliveOptions[0], value);
        }

        private static void SetKeepAliveTime(this Socket socket, int value)
        {
            if (value == 0)
            {
                return;
            }

            SocketOptionNative.SetSocketOption(socket, SocketOptionLevel.Tcp, keepAliveOptions[1], value);
        }

        private static void SetKeepAliveInterval(this Socket socket, int value)
        {
            if (value == 0)
            {
                return;
            }

            SocketOptionNative.SetSocketOption(socket, SocketOptionLevel.Tcp, keepAliveOptions[2], value);
        }
    }

    internal static class SocketOptionNative
    {
        [DllImport("libc", EntryPoint = "setsockopt")]
        private static extern int SetSockOpt(int socket, int level, int optionName, ref int optionValue, uint optionLength);

        public static void SetSocketOption(Socket socket, SocketOptionLevel level, CrossPlatformSocketOptionName optionName, int value)
        {
            // On Unix the socket handle is the file descriptor. The value is passed as a 4-byte
            // int, and any nonzero return is thrown as a SocketException carrying that value.
            int result = SetSockOpt(socket.Handle.ToInt32(), (int) level, (int) optionName, ref value, 4u);
            if (result != 0)
            {
                throw new SocketException(result);
            }
        }
    }
}
