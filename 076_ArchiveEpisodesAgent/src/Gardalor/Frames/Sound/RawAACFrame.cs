/*
 * AAC sound frame that adds a profile to the audio fields inherited from RawSoundFrame.
 */
using System;

// Класс AAC-кадра

namespace Gardalor.Frames.Sound {
    #region RawAACFrame
    /// <summary>
    /// Сырой AAC-кадр.
    /// Содержит необработанные данные звука, закодированные кодеком AAC.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawAACFrame : RawSoundFrame {
        #region Fields
        // поля для совместимости с сериализацией, должны иметь тип nullable
        private AACProfile? _profile;
        #endregion

        #region Constructors
        public RawAACFrame() { }
        /// <summary>
        /// Fills every inherited audio field and the profile; Bitrate is stored as given, with no
        /// derivation.
        /// </summary>
        public RawAACFrame(IReferencedBytes refBytes, AACProfile profile, int samplesrate, int bitspersample, int channels, int bitrate) {
            UndecodedRefData = refBytes;
            Profile = profile;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitspersample;
            Channels = channels;
            Bitrate = bitrate;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Backed by the nullable _profile: while it is null, as after the parameterless
        /// constructor, the getter returns default(AACProfile) instead of throwing.
        /// </summary>
        public AACProfile Profile { get => _profile.GetValueOrDefault(); set => _profile = value; }
        #endregion
    }
    #endregion
}
