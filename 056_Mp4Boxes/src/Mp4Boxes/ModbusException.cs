/*
 * Exception for Modbus network, framing and device-reported errors, optionally wrapping the
 * underlying I/O or disposal failure.
 */
using System;

namespace Mp4Boxes
{
    public class ModbusException : Exception
    {
        public ModbusException(string message) : base(message)
        {
        }

        public ModbusException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
