/*
 * RTP AAC sound frame carrying four integer parameters as public fields alongside the inherited
 * audio format.
 */
using System;

// Класс RTPAAC-кадра

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой RTPAAC-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком RTPAAC.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawRTPAACFrame : RawSoundFrame {
        #region Fields
        /// <summary>
        /// These are plain int fields, not nullable ones, so each defaults to 0 when never set.
        /// </summary>
        public int Config;
        public int IndexDeltaLength;
        public int IndexLength;
        public int SizeLength;
        #endregion

        #region Constructors
        public RawRTPAACFrame() { }
        /// <summary>
        /// Copies the four parameters and Bitrate; SamplesPerSecond, BitsPerSample and Channels
        /// stay zero.
        /// </summary>
        public RawRTPAACFrame(IReferencedBytes refBytes, int config, int indexDeltaLength, int indexLength, int sizeLength, int bitrate) {
            UndecodedRefData = refBytes;
            Config = config;
            IndexDeltaLength = indexDeltaLength;
            IndexLength = indexLength;
            SizeLength = sizeLength;
            Bitrate = bitrate;
        }
        #endregion
    }
}
