/*
 * G722.1 sound frame holding a sample rate and bitrate, with a static lookup from bitrate to
 * per-sample duration.
 */
using System;

// Класс G722.1-кадра

namespace Gardalor.Frames.Sound {
    #region RawG7221Frame
    /// <summary>
    /// Сырой G722.1-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком G722.1.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawG7221Frame : RawSoundFrame {
        #region Constructors
        public RawG7221Frame() { }
        /// <summary>
        /// Sets only the buffer, sample rate and bitrate; BitsPerSample and Channels stay zero.
        /// </summary>
        public RawG7221Frame(IReferencedBytes refBytes, int samplesrate, int bitrate) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            Bitrate = bitrate;
        }
        #endregion

        /// <summary>
        /// Длительность одного семпла звука (в наносекундах)
        /// Для некомпрессированного PCM это время кодирования одного значения звуковой амплитуды
        /// Форматы G.722.1: 16 кГц/16 бит(16 кбит/с), 32 кГц/24 бит(24 и 32 кбит/с)
        /// </summary>
        /// <returns></returns>
        public static int Granularity(int bitrate) {
            // Takes the bitrate in kbit/s: 16 gives 62500, 24 or 32 give 31250, and any other
            // value, including 0 or 48, gives 0, which the caller must treat as no duration.
            switch (bitrate) {
                case 16:
                    return 62500; // 62500 нс
                case 24:
                case 32:
                    return 31250; // 31250 нс 
                default: return 0; // Не содержит информации о звуке
            }
        }
    }
    #endregion
}
