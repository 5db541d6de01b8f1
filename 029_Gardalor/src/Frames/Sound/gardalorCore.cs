using System;
using System.Windows;
using Gardalor.Action_;
using Gardalor.Common;

namespace Gardalor.Frames.Sound
{
    /// <summary>
    /// Тип профайла сжатия аудиопотока в формате AAC.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public enum AACProfile
    {
        /// <summary>
        /// Starts at 1, so a default value of 0 names no profile.
        /// </summary>
        MAIN = 1,
        LC = 2,
        SSR = 3,
        LTP = 4,
    }

    /// <summary>
    /// Порядок байтов для GPCM12
    /// </summary>
    public enum GBitOrder
    {
        LittleEndian = 0,
        BigEndian = 1
    }
}
