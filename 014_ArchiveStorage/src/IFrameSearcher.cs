using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Frame searcher interface
    /// </summary>
    internal interface IFrameSearcher
    {
        /// <summary>
        /// Find a frame by time and search type
        /// </summary>
        /// <param name="dateTime">Desired dateTime</param>
        /// <param name="searchType">Search type</param>
        IArchiveSession FindFrame(DateTime dateTime, Gardalor.NewArchive.SearchTypes searchType);

        /// <summary>
        /// Find the frame
        /// </summary>
        IArchiveSession FindFrame(ArchivePointer frame);

        /// <summary>
        /// Find the next frame
        /// </summary>
        IArchiveSession FindNext(ArchivePointer frame);

        /// <summary>
        /// Find the previous frame
        /// </summary>
        IArchiveSession FindPrevious(ArchivePointer frame);
    }
}
