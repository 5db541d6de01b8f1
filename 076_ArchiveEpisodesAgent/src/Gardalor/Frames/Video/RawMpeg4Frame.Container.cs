/*
 * MPEG4 video frames: an abstract base with P-frame and I-frame classes, where only the I-frame
 * may hold SpecInitData. The P-frame's GardalorSerializable attribute carries V1, while the base
 * and the I-frame carry V2.
 */
using System;

namespace Gardalor.Frames.Video {
    /// <summary>
    /// Класс "сырых" видеокадров.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public abstract class RawMPEG4Frame : RawVideoFrame {
        /// <summary>
        /// Protected, so only subclasses can be instantiated.
        /// </summary>
        protected RawMPEG4Frame() { }
    }

    /// <summary>
    /// Класс "сырых" MPEG4 P-кадров.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawMPEG4PFrame : RawMPEG4Frame {
        public RawMPEG4PFrame() { }
        public RawMPEG4PFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
    }

    /// <summary>
    /// Класс "сырых" MPEG4 I-кадров.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawMPEG4IFrame : RawMPEG4Frame {
        /// <summary>
        /// Null unless the two-argument constructor supplies it.
        /// </summary>
        public byte[] SpecInitData; // спец инициализационные данные, которые посылает Export Server
        public RawMPEG4IFrame() { }
        /// <summary>
        /// Buffer only; SpecInitData stays null.
        /// </summary>
        public RawMPEG4IFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
        /// <summary>
        /// Keeps both references as given, including a null specInitData.
        /// </summary>
        public RawMPEG4IFrame(IReferencedBytes refBytes, byte[] specInitData) {
            UndecodedRefData = refBytes;
            SpecInitData = specInitData;
        }
    }
}
