/*
 * MSADPCM sound frame with no fields of its own.
 */
using System;

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой MSADPCM-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком MSADPCM.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawMSADPCMFrame : RawSoundFrame {
        #region Constructors
        public RawMSADPCMFrame() { }
        /// <summary>
        /// Buffer only; all audio-format fields stay zero.
        /// </summary>
        public RawMSADPCMFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
        /// <summary>
        /// Also sets rate, bits per sample and channels; Bitrate is never set by any constructor
        /// here.
        /// </summary>
        public RawMSADPCMFrame(IReferencedBytes refBytes, int samplesrate, int bitsPerSample, int channels) {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitsPerSample;
            Channels = channels;
        }
        #endregion
    }
}
