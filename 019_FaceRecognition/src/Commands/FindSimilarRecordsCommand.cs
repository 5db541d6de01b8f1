/*
 * Carries compressed face indexes and a minimum similarity percent; the percent is a plain int
 * with no range check, so values outside 0 to 100 pass through unchanged.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class FindSimilarRecordsCommand : FaceCommand
    {
        public readonly IReadOnlyList<FaceCompressedIndex> Indexes;
        public readonly int MinSimilarityPercent;

        public FindSimilarRecordsCommand(IReadOnlyList<FaceCompressedIndex> indexes, int minSimilarityPercent)
        {
            Indexes = indexes;
            MinSimilarityPercent = minSimilarityPercent;
        }
    }
}
