/*
 * G711AEx sound frame whose constructors fix 16 bits per sample and derive Bitrate from the
 * channel count and sample rate.
 */
using System;

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой G711AEx-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком G711AEx.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawG711AFrameEx : RawSoundFrame {
        #region Constructors
        public RawG711AFrameEx() { }
        /// <summary>
        /// Mono variant: Bitrate = 1 * samplesRate * 16 / 1024 with integer division, so 8000 gives
        /// 125 and 11025 gives 172.
        /// </summary>
        public RawG711AFrameEx(IReferencedBytes refBytes, int samplesRate) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesRate;
            Channels = 1;
            BitsPerSample = 16;
            Bitrate = Channels * SamplesPerSecond * BitsPerSample / 1024;
        }
        /// <summary>
        /// Same derivation with a caller-given channel count; 2 channels at 8000 give 256000 / 1024
        /// = 250. The divisor is 1024, not 1000.
        /// </summary>
        public RawG711AFrameEx(IReferencedBytes refBytes, int samplesRate, int channels) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesRate;
            Channels = channels;
            BitsPerSample = 16;
            Bitrate = Channels * SamplesPerSecond * BitsPerSample / 1024;
        }
        #endregion

        /// <summary>
        /// Длительность одного семпла звука (в наносекундах)
        /// Для некомпрессированного PCM это время кодирования одного значения звуковой амплитуды
        /// </summary>
        /// <returns></returns>
        public static int Granularity() {
            return 10000; // 10000 нс 
        }
    }
}
