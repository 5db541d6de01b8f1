/*
 * G711U sound frame wrapping a raw buffer, with a fixed per-sample duration available statically.
 */
using System;

// Класс G711U-кадра

namespace Gardalor.Frames.Sound {
    #region RawG711UFrame
    /// <summary>
    /// Сырой G711U-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком G711U.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawG711UFrame : RawSoundFrame {
        #region Constructors
        public RawG711UFrame() { }
        /// <summary>
        /// Формирует экземпляр объекта на основании переданного буфера.
        /// </summary>
        /// <param name="refBytes">буфер сырых данных</param>
        public RawG711UFrame(IReferencedBytes refBytes) {
            // Stores the buffer alone; SamplesPerSecond, Channels, BitsPerSample and Bitrate keep
            // their zero defaults.
            UndecodedRefData = refBytes;
        }
        #endregion

        /// <summary>
        /// Длительность одного семпла звука (в наносекундах)
        /// Для некомпрессированного PCM это время кодирования одного значения звуковой амплитуды
        /// </summary>
        /// <returns></returns>
        public static int Granularity() {
            // Parameterless and static, so it returns 10000 for every G711U frame regardless of
            // any stored sample rate.
            return 10000; // 10000 нс 
        }
    }
    #endregion
}
