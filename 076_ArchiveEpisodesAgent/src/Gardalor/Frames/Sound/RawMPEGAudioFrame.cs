/*
 * MPEGAudio sound frame with no fields of its own; the buffer constructor sets only
 * UndecodedRefData, so every audio-format value stays zero.
 */
using System;

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой MPEGAudio-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком MPEGAudio.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawMPEGAudioFrame : RawSoundFrame {
        #region Constructors
        public RawMPEGAudioFrame() { }
        public RawMPEGAudioFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
        #endregion
    }
}
