/*
 * Abstract base for all sound frames, adding sample rate, bit depth, channel count and bitrate to
 * RawFrame; each is a plain int that stays 0 until a subclass constructor or caller sets it.
 */
using System;

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой звуковой кадр.
    /// Базовый класс для иерархии "сырых звуковых кадров.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public abstract class RawSoundFrame : RawFrame {
        /// <summary>
        /// Разрядность звука
        /// </summary>
        public int BitsPerSample { get; set; }
        /// <summary>
        /// Частота дискретизации (количество имлпульсов (семплов) в секунду)
        /// </summary>
        public int SamplesPerSecond { get; set; }
        /// <summary>
        /// Количество звуковых каналов
        /// </summary>
        public int Channels { get; set; }
        /// <summary>
        /// Битрейт, кбит/с
        /// </summary>
        public int Bitrate { get; set; }
        /// <summary>
        /// Protected, so only subclasses can be created.
        /// </summary>
        protected RawSoundFrame() {
        }
    }
}
