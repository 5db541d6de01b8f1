using System;

namespace MelteRo.Watchdog
{
    /// <summary>
    /// Reads the command byte of a watchdog packet and computes a packet's checksum: the 16-bit
    /// sum of its bytes, high byte first.
    /// </summary>
    internal class WatchdogCommandManager
    {
        public WatchdogCommandType ToCommandType(byte value)
        {
            return Enum.IsDefined(typeof(WatchdogCommandType), value) ? (WatchdogCommandType)value : WatchdogCommandType.Error;
        }

        public static byte[] ComputeChecksum(byte[] bytes)
        {
            var sum = 0;
            foreach (var b in bytes)
                sum = (sum + b) & 0xFFFF;
            return new[] { (byte)(sum >> 8), (byte)sum };
        }
    }
}
