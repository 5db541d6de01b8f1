/*
 * PCM sound frame adding a bit order to the inherited audio format.
 */
using System;

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой PCM-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком PCM.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawPCMFrame : RawSoundFrame {
        #region Fields
        // поля для совместимости с сериализацией, должны иметь тип nullable
        private GBitOrder? _bitOrder;
        #endregion

        #region Constructors
        public RawPCMFrame() { }
        /// <summary>
        /// Sets every format field except Bitrate, which stays zero.
        /// </summary>
        public RawPCMFrame(IReferencedBytes refBytes, int samplesrate, int bitspersample, int channels, GBitOrder bitorder) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitspersample;
            Channels = channels;
            BitOrder = bitorder;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Nullable backing field: until a value is assigned, the getter returns default(GBitOrder)
        /// rather than throwing.
        /// </summary>
        public GBitOrder BitOrder { get => _bitOrder.GetValueOrDefault(); set => _bitOrder = value; }
        #endregion
    }
}
