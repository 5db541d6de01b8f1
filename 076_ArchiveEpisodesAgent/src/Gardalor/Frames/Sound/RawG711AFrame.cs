/*
 * G711A sound frame wrapping a raw buffer, with a fixed per-sample duration exposed statically.
 */
using System;

// Класс G711A-кадра

namespace Gardalor.Frames.Sound {
    #region RawG711AFrame
    /// <summary>
    /// Сырой G711A-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком G711A.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawG711AFrame : RawSoundFrame {
        #region Constructors
        public RawG711AFrame() { }
        /// <summary>
        /// Формирует экземпляр объекта на основании переданного буфера.
        /// </summary>
        /// <param name="refBytes">буфер сырых данных</param>
        public RawG711AFrame(IReferencedBytes refBytes) {
            // Only the buffer is stored; SamplesPerSecond, Channels, BitsPerSample and Bitrate
            // stay zero unless set afterwards.
            UndecodedRefData = refBytes;
        }
        #endregion

        /// <summary>
        /// Длительность одного семпла звука (в наносекундах)
        /// Для некомпрессированного PCM это время кодирования одного значения звуковой амплитуды
        /// </summary>
        /// <returns></returns>
        public static int Granularity() {
            // Static and parameterless, so every G711A frame gets the same 10000 whatever its
            // SamplesPerSecond holds.
            return 10000; // 10000 нс 
        }
    }
    #endregion
}
