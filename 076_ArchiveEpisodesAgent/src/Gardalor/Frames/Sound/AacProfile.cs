/*
 * Serializable AAC profile numbers, starting at one with MAIN.
 */
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, GardalorSerializable]
    public enum AACProfile
    {
        MAIN = 1,
        LC = 2,
        SSR = 3,
        LTP = 4
    }
}
