/*
 * Audio enums: AAC profile numbers start at 1; byte order has two values.
 */
using System;
using AgentCore;

namespace Gardalor.Frames.Sound
{
    [Serializable]
    [TrustedSerializable]
    public enum AACProfile
    {
        MAIN = 1,
        LC = 2,
        SSR = 3,
        LTP = 4,
    }

    public enum GBitOrder
    {
        LittleEndian = 0,
        BigEndian = 1,
    }
}
