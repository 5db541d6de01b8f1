/*
 * Implements IFaceProcessor with fixed answers and holds no state, so Dispose has nothing to
 * release.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using Diagnostics2;
using ModelInvokers;

namespace FaceStorage
{
    /// <summary>
    /// Null store: every search finds nothing and status reports Error.
    /// </summary>
    public class EmptyFaceStore : IFaceProcessor, IDisposable
    {
        public void Dispose()
        {
        }

        public List<ProcessedIndex> FindMatchingIndexes(ArchiveQueries.FaceTemplate face)
        {
            return new List<ProcessedIndex>();
        }

        public FindFaceDataCommandResult FindFaceData(FacePattern facePattern)
        {
            // Unlike the other queries, this returns null rather than an empty result, so callers
            // must check for null.
            return null;
        }

        public FindSimilarRecordsCommandResult FindSimilarRecords(IReadOnlyList<FaceCompressedIndex> pointDescriptorList, float similarity, IFaceIndex useOnlyTheseStreamsOnly)
        {
            // The two false flags and the null last argument are passed unchanged, and their
            // meaning lies with FindSimilarRecordsCommandResult.
            return new FindSimilarRecordsCommandResult(new HashSet<Guid>(), false, false, null);
        }

        public StatusCodes GetStatus()
        {
            return StatusCodes.Error;
        }
    }
}
