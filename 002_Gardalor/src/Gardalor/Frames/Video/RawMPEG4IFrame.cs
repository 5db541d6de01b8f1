using AgentCore;
using System;

namespace Gardalor.Frames.Video
{
    /// <summary>
    /// MPEG-4 key frame; may carry codec init data.
    /// </summary>
    [Serializable, TrustedSerializable]
    public class RawMPEG4IFrame : RawMPEG4Frame
    {
        // Содержит специфичную для кодека информацию, которую необходимо передать в начале любого потока данных в видеоформате
        public byte[] SpecInitData;

        public RawMPEG4IFrame()
        {
        }

        public RawMPEG4IFrame(IReferencedBytes refBytes)
        {
            UndecodedRefData = refBytes;
        }

        public RawMPEG4IFrame(IReferencedBytes refBytes, byte[] specInitData)
        {
            UndecodedRefData = refBytes;
            SpecInitData = specInitData;
        }
    }
}
