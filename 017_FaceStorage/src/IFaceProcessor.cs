/*
 * Declares a disposable face processor that finds indexes matching a template, finds face data for
 * a pattern, searches for records similar to compressed indexes above a threshold, and reports a
 * status code.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;
    using System.Collections.Generic;

    using FaceRecognition.Commands;
    using FaceRecognition.Common;

    public interface IFaceProcessor : IDisposable
    {
        List<FaceRecognition.Common.ProcessedIndex> FindMatchingIndexes(ArchiveQueries.FaceTemplate template);

        FindFaceDataCommandResult FindFaceData(FacePattern pattern);

        /// <summary>
        /// The caller supplies both the threshold and the face index to search, so this method does
        /// not pick its own store.
        /// </summary>
        FindSimilarRecordsCommandResult FindSimilarRecords(
            IReadOnlyList<FaceCompressedIndex> indexes,
            float threshold,
            IFaceIndex faceIndex);

        ModelInvokers.StatusCodes GetStatus();
    }
}
