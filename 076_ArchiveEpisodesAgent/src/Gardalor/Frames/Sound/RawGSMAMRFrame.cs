/*
 * GSMAMR sound frame adding nothing to RawSoundFrame; its buffer constructor stores only
 * UndecodedRefData, leaving sample rate, bit depth, channels and bitrate at zero.
 */
using System;

namespace Gardalor.Frames.Sound {
    /// <summary>
    /// Сырой GSMAMR-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком GSMAMR.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawGSMAMRFrame : RawSoundFrame {
        #region Constructors
        public RawGSMAMRFrame() { }
        public RawGSMAMRFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
        #endregion
    }
}
