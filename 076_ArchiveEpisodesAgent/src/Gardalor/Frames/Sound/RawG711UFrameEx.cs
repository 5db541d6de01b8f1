/*
 * G711UEx sound frame whose constructors always set 16 bits per sample and compute Bitrate from
 * the channel count and sample rate.
 */
using System;

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой G711UEx-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком G711UEx.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawG711UFrameEx : RawSoundFrame {
        #region Constructors
        public RawG711UFrameEx() { }
        /// <summary>
        /// Single-channel form: Bitrate = 1 * samplesRate * 16 / 1024, truncated, so 16000 gives
        /// 250 and 22050 gives 344.
        /// </summary>
        public RawG711UFrameEx(IReferencedBytes refBytes, int samplesRate) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesRate;
            Channels = 1;
            BitsPerSample = 16;
            Bitrate = Channels * SamplesPerSecond * BitsPerSample / 1024;
        }
        /// <summary>
        /// Caller chooses the channel count; 2 channels at 16000 give 512000 / 1024 = 500. Integer
        /// division drops any remainder.
        /// </summary>
        public RawG711UFrameEx(IReferencedBytes refBytes, int samplesRate, int channels) {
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
