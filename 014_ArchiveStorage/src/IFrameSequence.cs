using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    /// <summary>
    /// Frame sequence interface.
    /// </summary>
    internal interface IFrameSequence
    {
        /// <summary>
        /// Frames.
        /// </summary>
        Point2D Frames();

        /// <summary>
        /// Folder of the sequence.
        /// </summary>
        ArchiveKey Folder();

        /// <summary>
        /// Number of frames.
        /// </summary>
        int FrameCount { get; }

        /// <summary>
        /// Owner.
        /// </summary>
        object Owner();

        /// <summary>
        /// Frames forward.
        /// </summary>
        IEnumerable<ArchivePointer> ForwardFrames { get; }

        /// <summary>
        /// Frames backward.
        /// </summary>
        IEnumerable<ArchivePointer> BackwardFrames { get; }

        /// <summary>
        /// First frame.
        /// </summary>
        ArchivePointer FirstFrame();

        /// <summary>
        /// Latest frame.
        /// </summary>
        ArchivePointer LatestFrame();

        /// <summary>
        /// Next frame after the given one.
        /// </summary>
        ArchivePointer GetNextFrame(ArchivePointer frame);

        /// <summary>
        /// Previous frame before the given one.
        /// </summary>
        ArchivePointer GetPreviousFrame(ArchivePointer frame);

        /// <summary>
        /// Byte offset.
        /// </summary>
        long ByteOffset();

        /// <summary>
        /// Add frame.
        /// </summary>
        void AddFrame(ArchivePointer frame);

        /// <summary>
        /// Clear frames.
        /// </summary>
        void Clear();

        /// <summary>
        /// Remove frame.
        /// </summary>
        void RemoveFrame(ArchivePointer frame);

        /// <summary>
        /// Time ratio for the given time.
        /// </summary>
        double GetTimeRatio(DateTime time);

        /// <summary>
        /// Set the offset of the frame.
        /// </summary>
        void SetFrameOffset(ArchivePointer frame, long offset);

        /// <summary>
        /// Get the time of the frame.
        /// </summary>
        bool TryGetFrameTime(Guid frameId, out DateTime time);
    }
}
