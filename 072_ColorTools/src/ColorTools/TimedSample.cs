/*
 * Mutable value type pairing a timestamp with a numeric value, a validity flag and an identifier.
 */
using System;
using System.Runtime.InteropServices;
using SerializationMarkers;

namespace ColorTools
{
    public struct TimedSample
    {
        public DateTime Timestamp;
        public double Value;
        public bool IsValid;
        public Guid Id;
    }
}
