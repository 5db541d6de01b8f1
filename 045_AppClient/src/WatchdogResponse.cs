using Gardalor.ClientServer.Watchdog;
using MelteRo.Watchdog;
using System;
using System.Linq;

namespace App.Client
{
    /// <summary>
    /// A mediator between raw watchdog command answer and actual command results.
    /// </summary>
    internal class WatchdogResponse
    {
        private WatchdogCommandType commandType;
        private WatchdogInfo info;
        private bool resetStatus;

        /// <summary>
        /// Watchdog command type sent in answer.
        /// </summary>
        public WatchdogCommandType GetCommand()
        {
            return commandType;
        }

        public void SetCommand(WatchdogCommandType value)
        {
            commandType = value;
        }

        /// <summary>
        /// Watchdog info answer.
        /// </summary>
        public WatchdogInfo GetInfo()
        {
            return info;
        }

        public void SetInfo(WatchdogInfo value)
        {
            info = value;
        }

        /// <summary>
        /// Did watchdog restart.
        /// </summary>
        public bool GetResetStatus()
        {
            return resetStatus;
        }

        public void SetResetStatus(bool value)
        {
            resetStatus = value;
        }

        /// <summary>
        /// Constructs instance of the <see cref="WatchdogResponse"/> from bytes.
        /// </summary>
        /// <param name="bytes">Bytes send from port</param>
        public WatchdogResponse(byte[] bytes)
        {
            var mauz = new WatchdogCommandManager();
            // First throws on an empty array, so callers must pass at least the type byte.
            var commandType = bytes.First();
            SetCommand(mauz.ToCommandType(commandType));

            // Error responses leave the info and reset status at their defaults.
            if (GetCommand() == WatchdogCommandType.Error)
                return;

            // Everything except the last 2 bytes, including the type and length bytes. For a
            // 7-byte packet this is 5 bytes.
            var dataWithoutChecksumSize = bytes.Length - 2;
            var dataWithoutChecksum = ExcludeLastBytes(bytes, dataWithoutChecksumSize);
            var checksum = IncludeLastBytes(bytes, 2);

            if (!CheckIfCorrectSumIsRight(dataWithoutChecksum, checksum))
            {
                SetCommand(WatchdogCommandType.Error);
                return;
            }

            // The first byte after the type and length bytes.
            var requestResult = bytes[2];

            if (GetCommand() == WatchdogCommandType.GetInfo)
            {
                SetCommand(WatchdogCommandType.GetInfo);
                SetInfo(new WatchdogInfo(requestResult));
                return;
            }

            if (GetCommand() == WatchdogCommandType.GetResetStatus)
                SetResetStatus(requestResult == 0);
        }

        /// <summary>
        /// Constructs instance of the <see cref="WatchdogResponse"/> from Error command
        /// </summary>
        public static WatchdogResponse CreateErrorResponse()
        {
            // A one-byte array, so the constructor goes no further than mapping the type byte when
            // that byte maps to Error.
            return new WatchdogResponse(new byte[] { 0xff });
        }

        /// <summary>
        /// Copies an array from the end of another array.
        ///
        /// Example:
        /// Given: source = [255, 254, 253, 252], count = 3
        /// Result: [254, 253, 252]
        /// </summary>
        /// <param name="source">Bytes to copy from</param>
        /// <param name="count">Amount of bytes to copy</param>
        private byte[] IncludeLastBytes(byte[] source, int count)
        {
            // count must not exceed source.Length, or the index goes negative and throws.
            var result = new byte[count];
            for (var i = 0; i < result.Length; i++)
            {
                var index = (source.Length - count) + i;
                result[i] = source[index];
            }

            return result;
        }

        /// <summary>
        /// Copies an array from beginning of another array.
        ///
        /// Example:
        /// Given: source = [255, 254, 253, 252], count = 3
        /// Result: [255, 254, 253]
        /// </summary>
        /// <param name="source">Bytes to copy from</param>
        /// <param name="count">Amount of bytes to copy</param>
        private byte[] ExcludeLastBytes(byte[] source, int count)
        {
            // Array.Copy throws if count exceeds source.Length.
            var result = new byte[count];
            Array.Copy(source, result, count);
            return result;
        }

        /// <summary>
        /// Check if information from watchdog is correct by
        /// comparing it with the checksum sent in last 2 bytes.
        /// </summary>
        /// <param name="bytes">Bytes send from watchdog.</param>
        /// <param name="checkSum">Last 2 bytes</param>
        private bool CheckIfCorrectSumIsRight(byte[] bytes, byte[] checkSum)
        {
            return WatchdogCommandManager.ComputeChecksum(bytes).SequenceEqual(checkSum);
        }
    }
}
