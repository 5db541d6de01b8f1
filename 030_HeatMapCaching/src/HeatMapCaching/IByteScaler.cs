/*
 * Reduces an array of byte values to one byte, using a scaling factor.
 */
using System;

namespace HeatMapCaching
{
    public interface IByteScaler
    {
        byte ScaleValues(byte[] values, Double factor);
    }
}
