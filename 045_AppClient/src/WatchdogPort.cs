using Abstractions;
using MelteRo.Watchdog;
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace App.Client
{
    /// <summary>
    /// Class that represents an asynchronous guard for concurrent
    /// requests to watchdog module through a serial port.
    /// </summary>
    internal class WatchdogPort : ICommandSender
    {
        private readonly string Port;
        private readonly WatchdogCommandManager WCommandManager;
        /// <summary>
        /// A count of 1 with a maximum of 1 lets only one request use the port at a time. Others
        /// wait asynchronously in WaitAsync.
        /// </summary>
        private readonly SemaphoreSlim SemaphoreSlim = new SemaphoreSlim(1, 1);
        private readonly ComponentLogger Logger = AppServices.Logger.GetLogger("Watchdog");

        public WatchdogPort(string port, WatchdogCommandManager wCommandManager)
        {
            Port = port;
            WCommandManager = wCommandManager;

            // The port name is checked once, at construction. A port that disappears later only
            // shows up as an IOException when a command is sent.
            if (!SerialPort.GetPortNames().Contains(port))
                throw new IOException("Port " + port + " does not exists.");
        }

        /// <summary>
        /// Sends a sequence of bytes to watchdog via synchronized guard.
        /// Once escaping main process, releases guard, and allows other task to sends their requests.
        /// </summary>
        /// <param name="bytes">Sequence of bytes.</param>
        /// <param name="timeout">Timeout, in ms, for waiting response from Wathdog</param>
        public async Task<WatchdogResponse> SendCommandAsync(byte[] bytes, int timeout)
        {
            // The wait happens outside the try, so the finally block releases only a slot that was
            // actually acquired.
            await SemaphoreSlim.WaitAsync();

            try
            {
                Logger.Info("Sending bytes to port " + Port + ": " + BitConverter.ToString(bytes));

                var buff = await BytesForWatchdog(bytes, timeout);
                Logger.Info("Receiving bytes from port " + Port + ": " + BitConverter.ToString(buff));
                return new WatchdogResponse(buff);
            }
            catch (IOException e)
            {
                Logger.Error(e, "IO Error occured while sending command to Watchdog");
                return WatchdogResponse.CreateErrorResponse();
            }
            finally
            {
                SemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Detaches an array of bytes requested to watchdog of the current thread.
        /// </summary>
        /// <param name="bytes">Bytes that will be sent.</param>
        /// <param name="timeout">Timeout, in ms, for waiting response from Watchdog</param>
        private async Task<byte[]> BytesForWatchdog(byte[] bytes, int timeout)
        {
            return await Task.Factory.StartNew(() =>
            {
                // A new port is opened and disposed for every request, so no connection state
                // carries over between commands.
                using (var port = new SerialPort(Port, 9600, Parity.None, 8, StopBits.One))
                {
                    // Both timeouts apply to each single read or write call, not to the whole
                    // exchange.
                    port.ReadTimeout = timeout;
                    port.WriteTimeout = timeout;
                    port.Open();

                    port.Write(bytes, 0, bytes.Length);
                    // The reply is read on the same worker thread that wrote the request, before
                    // the port is disposed.
                    return WaitForAnswer(port);
                }
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Current).ConfigureAwait(false);
        }

        /// <summary>
        /// Waits for the answer back from watchdog.
        /// </summary>
        /// <param name="port">Serial port for reading</param>
        private byte[] WaitForAnswer(SerialPort port)
        {
            // read the command type byte
            var commandType = (byte)port.ReadByte();

            // if errors return result
            if (WCommandManager.ToCommandType(commandType) == WatchdogCommandType.Error)
            {
                // An error reply is a single byte, with no length or checksum following it.
                return new byte[] { commandType };
            }

            var checksumSize = 2;

            // The length byte caps the payload at 0 to 255 bytes.
            var actualPacketSize = (byte)port.ReadByte();
            // Type and length bytes, then the payload, then 2 checksum bytes. For example, length
            // 3 gives 2 + 3 + 2 = 7 bytes.
            var packet = new byte[2 + actualPacketSize + checksumSize];

            packet[0] = commandType;
            packet[1] = actualPacketSize;
            var offset = 2;
            // Read may return fewer bytes than requested, so the loop keeps reading until the
            // buffer is full or a read times out.
            while (offset < packet.Length)
                offset += port.Read(packet, offset, packet.Length - offset);

            return packet;
        }
    }
}
