/*
 * Declares the video frame hierarchy under RawVideoFrame: abstract per-codec bases for MxPeg, H264
 * and HEVC with concrete I, P and B frame classes, plus NMJPEG beneath RawMJPEGFrame. The frame
 * kind is carried by the class itself rather than by a field, so binary serialization records it
 * as the type name. Each buffer constructor only stores its IReferencedBytes in UndecodedRefData;
 * H264 and HEVC I-frames may also carry a SpecInitData array.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Frames.Video {
    /// <summary>
    /// Базовый класс кадров кодека MxPeg.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public abstract class RawMxPegFrame : RawVideoFrame {
        /// <summary>
        /// Protected constructors on the codec bases let only concrete frame classes be
        /// instantiated.
        /// </summary>
        protected RawMxPegFrame() { }
    }
    
    /// <summary>
    /// Кадры кодека MxPeg I-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawMxPegIFrame : RawMxPegFrame {
        public RawMxPegIFrame() { }
        /// <summary>
        /// Stores the buffer only; the parameterless constructor above leaves UndecodedRefData
        /// null.
        /// </summary>
        public RawMxPegIFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
    }
    
    /// <summary>
    /// Кадры кодека MxPeg P-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawMxPegPFrame : RawMxPegFrame {
        public RawMxPegPFrame() { }
        public RawMxPegPFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
    }
    
    /// <summary>
    /// Базовый класс кадров кодека H264.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public abstract class RawH264Frame : RawVideoFrame {
        /// <summary>
        /// Abstract, so an H264 frame must be created as its I, P or B subclass.
        /// </summary>
        protected RawH264Frame() { }
    }

    /// <summary>
    /// Кадры кодека H264 P-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawH264PFrame : RawH264Frame {
        public RawH264PFrame() { }
        /// <summary>
        /// Like every P and B constructor in this file, it sets nothing but UndecodedRefData.
        /// </summary>
        public RawH264PFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
    }
    
    /// <summary>
    /// Кадры кодека H264 B-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawH264BFrame : RawH264Frame {
        public RawH264BFrame() { }
        public RawH264BFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
    }
    
    /// <summary>
    /// Кадры кодека H264 I-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawH264IFrame : RawH264Frame {
        /// <summary>
        /// Public field left null by the parameterless and one-argument constructors; only the
        /// two-argument constructor fills it.
        /// </summary>
        public byte[] SpecInitData; // спец инициализационные данные, которые посылает Export Server
        public RawH264IFrame() { }
        public RawH264IFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
        /// <summary>
        /// Stores both references as given, so specInitData may be null.
        /// </summary>
        public RawH264IFrame(IReferencedBytes refBytes, byte[] specInitData) {
            UndecodedRefData = refBytes;
            SpecInitData = specInitData;
        }
    }
    
    /// <summary>
    /// Базовый класс кадров кодека HEVC(Н.265).
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public abstract class RawHevcFrame : RawVideoFrame {
        protected RawHevcFrame() { }
    }
    
    /// <summary>
    /// Кадры кодека HEVC(Н.265) P-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawHevcPFrame : RawHevcFrame {
        public RawHevcPFrame() { }
        public RawHevcPFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
    }
    
    /// <summary>
    /// Кадры кодека HEVC(Н.265) B-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawHevcBFrame : RawHevcFrame {
        public RawHevcBFrame() { }
        public RawHevcBFrame(IReferencedBytes refBytes) {
            UndecodedRefData = refBytes;
        }
    }
    
    /// <summary>
    /// Кадры кодека HEVC(Н.265) I-кадры.
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V2)]
    public class RawHevcIFrame : RawHevcFrame {
        /// <summary>
        /// Same role as in RawH264IFrame, but this class has no one-argument constructor, so a
        /// buffer-only frame needs the parameterless form and a separate assignment.
        /// </summary>
        public byte[] SpecInitData; // спец инициализационные данные, которые посылает Export Server
        public RawHevcIFrame() { }
        /// <summary>
        /// Stores the buffer and the init data reference; passing null leaves SpecInitData null.
        /// </summary>
        public RawHevcIFrame(IReferencedBytes refBytes, byte[] specInitData) {
            UndecodedRefData = refBytes;
            SpecInitData = specInitData;
        }
    }
    
    /// <summary>
    /// Кадры кодека NMJPEG(Network MJPEG).
    /// </summary>
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public class RawNMJPEGFrame : RawMJPEGFrame {
        /// <summary>
        /// Leaves IsNMjpegFrame false, so the flag matches the class only when the buffer
        /// constructor below is used.
        /// </summary>
        public RawNMJPEGFrame() { }
        public RawNMJPEGFrame(IReferencedBytes undecodedRefData) {
            UndecodedRefData = undecodedRefData;
            // Set after the buffer, marking the inherited flag true; RawMJPEGFrame's own buffer
            // constructor sets it false.
            IsNMjpegFrame = true;
        }
    }
}
