using System;
using System.Collections.Generic;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using Diagnostics2;
using ModelInvokers;

namespace FaceStorage
{
    /// <summary>
    /// Null store: every search finds nothing and status reports DecodeError.
    /// </summary>
    public class EmptyFaceStore : G5TukUmpei7JqIxmb6xh, IDisposable
    {
        public void Dispose()
        {
        }

        public List<CachedFileInfo> FindMatchingIndexes(ArchiveQueries.FaceTemplate face)
        {
            return new List<CachedFileInfo>();
        }

        /// <summary>
        /// Returns null, not an empty result; callers must check.
        /// </summary>
        public FindFaceDataCommandResult FindFaceData(FacePattern facePattern)
        {
            return null;
        }

        public FindSimilarRecordsCommandResult FindSimilarRecords(IReadOnlyList<FaceCompressedIndex> pointDescriptorList, float similarity, IFaceIndex useOnlyTheseStreamsOnly)
        {
            return new FindSimilarRecordsCommandResult(new HashSet<Guid>(), false, false, null);
        }

        public StatusCodes GetStatus()
        {
            return StatusCodes.DecodeError;
        }
    }
}
