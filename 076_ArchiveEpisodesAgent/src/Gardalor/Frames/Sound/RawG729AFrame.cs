/*
 * G729A sound frame wrapping a raw buffer, with a fixed per-sample duration exposed statically.
 */
using System;

// Класс G729A-кадра

namespace Gardalor.Frames.Sound {
    #region RawG729AFrame
    /// <summary>
    /// Сырой G729A-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком G729A.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawG729AFrame : RawSoundFrame {
        #region Constructors
        /// <summary>
        /// The parameterless form leaves UndecodedRefData null.
        /// </summary>
        public RawG729AFrame() { }
        /// <summary>
        /// Формирует экземпляр объекта на основании переданного буфера.
        /// </summary>
        /// <param name="refBytes">буфер сырых данных</param>
        public RawG729AFrame(IReferencedBytes refBytes) {
            // Stores only the buffer; all audio-format fields remain zero.
            UndecodedRefData = refBytes;
        }
        #endregion

        /// <summary>
        /// Длительность одного семпла звука (в наносекундах)
        /// Для некомпрессированного PCM это время кодирования одного значения звуковой амплитуды
        /// </summary>
        /// <returns></returns>
        public static int Granularity() {
            // Always 125000, the same figure RawG726Frame returns, and independent of any
            // instance.
            return 125000; // 125000 нс
        }
    }
    #endregion
}
