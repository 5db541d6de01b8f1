/*
 * Abstract base between RawFrame and all video frame classes; it adds no members, and its
 * protected constructor allows only subclasses.
 */
using System;

namespace Gardalor.Frames.Video {
    /// <summary>
    /// Класс "сырых" видеокадров
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public abstract class RawVideoFrame : RawFrame {
        protected RawVideoFrame() { }
    }
}
