using MelteRo.Watchdog;

namespace App.Client
{
    /// <summary>
    /// Builds the packets sent to the watchdog board: command byte, data length, data, then the
    /// two checksum bytes of everything before them.
    /// </summary>
    internal class WatchdogCommandBuilder
    {
        /// <summary>Alive, with the interval in minutes after which the board resets the computer.</summary>
        public byte[] BuildSetValueCommand(byte value)
        {
            return Build(WatchdogCommandType.Alive, value);
        }

        public byte[] BuildShortCommandTwo()
        {
            return Build(WatchdogCommandType.Stop);
        }

        public byte[] BuildShortCommandThree()
        {
            return Build(WatchdogCommandType.Reset);
        }

        public byte[] BuildShortCommandFour()
        {
            return Build(WatchdogCommandType.GetInfo);
        }

        public byte[] BuildShortCommandFive()
        {
            return Build(WatchdogCommandType.GetResetStatus);
        }

        private static byte[] Build(WatchdogCommandType command, params byte[] data)
        {
            var packet = new byte[2 + data.Length + 2];
            packet[0] = (byte)command;
            packet[1] = (byte)data.Length;
            data.CopyTo(packet, 2);
            var body = new byte[2 + data.Length];
            System.Array.Copy(packet, body, body.Length);
            WatchdogCommandManager.ComputeChecksum(body).CopyTo(packet, body.Length);
            return packet;
        }
    }
}
