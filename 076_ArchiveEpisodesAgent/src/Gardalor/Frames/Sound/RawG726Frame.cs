/*
 * G726 sound frame adding a bit order to RawSoundFrame, with a constant per-sample duration.
 */
using System;

// Класс G726-кадра

namespace Gardalor.Frames.Sound {
    #region RawG726Frame
    /// <summary>
    /// Сырой G726-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком G726.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawG726Frame : RawSoundFrame {
        #region Fields
        // поля для совместимости с сериализацией, должны иметь тип nullable
        private GBitOrder? _bitOrder;
        #endregion

        #region Constructors
        public RawG726Frame() { }
        /// <summary>
        /// Takes the sample rate from the caller; BitsPerSample and Channels stay zero.
        /// </summary>
        public RawG726Frame(IReferencedBytes refBytes, int bitrate, GBitOrder bitorder, int samplesrate) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            Bitrate = bitrate;
            BitOrder = bitorder;
        }
        /// <summary>
        /// Same as the four-argument form, but fixes SamplesPerSecond at 8000.
        /// </summary>
        public RawG726Frame(IReferencedBytes refBytes, int bitrate, GBitOrder bitorder) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = 8000;
            Bitrate = bitrate;
            BitOrder = bitorder;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Backed by the nullable _bitOrder; while it is null, the getter returns
        /// default(GBitOrder), the enum's zero value.
        /// </summary>
        public GBitOrder BitOrder { get => _bitOrder.GetValueOrDefault(); set => _bitOrder = value; }
        #endregion

        /// <summary>
        /// Длительность одного семпла звука (в наносекундах)
        /// Для некомпрессированного PCM это время кодирования одного значения звуковой амплитуды
        /// </summary>
        /// <returns></returns>
        public static int Granularity() {
            // Constant 125000 for every G726 frame, independent of the bitrate or sample rate
            // actually stored.
            return 125000; // 125000 нс
        }
    }
    #endregion
}
