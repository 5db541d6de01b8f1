using System;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    /// <summary>
    /// Raw is zero, so an unset value means raw frames.
    /// </summary>
    [Serializable]
    [ClientData]
    public enum StreamFormat
    {
        /// <summary>
        /// Camera frames in the raw format.
        /// </summary>
        Raw = 0,

        /// <summary>
        /// Camera frames transcoded to the JPEG format.
        /// </summary>
        Transcoded,
    }
}
