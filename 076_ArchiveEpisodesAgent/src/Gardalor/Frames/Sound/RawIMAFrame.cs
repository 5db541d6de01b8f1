/*
 * IMA sound frame adding a bit order to RawSoundFrame.
 */
using System;

// Класс IMA-кадра

namespace Gardalor.Frames.Sound {
    #region RawIMAFrame
    /// <summary>
    /// Сырой IMA-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком IMA.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawIMAFrame : RawSoundFrame {
        #region Fields
        // поля для совместимости с сериализацией, должны иметь тип nullable
        private GBitOrder? _bitOrder;
        #endregion

        #region Constructors
        public RawIMAFrame() { }
        /// <summary>
        /// Sets rate, bits per sample, channels and bit order, but not Bitrate, which stays zero.
        /// </summary>
        public RawIMAFrame(IReferencedBytes refBytes, int samplesrate, int bitspersample, int channels, GBitOrder bitorder) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitspersample;
            Channels = channels;
            BitOrder = bitorder;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Backed by the nullable _bitOrder; a null field reads as default(GBitOrder), so reading
        /// an unset order never throws.
        /// </summary>
        public GBitOrder BitOrder { get => _bitOrder.GetValueOrDefault(); set => _bitOrder = value; }
        #endregion
    }
    #endregion
}
