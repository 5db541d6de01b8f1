using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    /// <summary>
    /// H.264 key frame; may carry codec init data.
    /// </summary>
    [Serializable, TrustedSerializable]
    public class RawH264IFrame : RawH264Frame
    {
        // Содержит специфичную для кодека информацию, которую необходимо передать в начале любого потока данных в видеоформате.
        public byte[] SpecInitData;

        public RawH264IFrame()
        {
        }

        /// <summary>
        /// Leaves SpecInitData null.
        /// </summary>
        public RawH264IFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }

        public RawH264IFrame(IReferencedBytes refBytes, byte[] specInitData)
        {
            UndecodedRefData = refBytes;
            SpecInitData = specInitData;
        }
    }
}
