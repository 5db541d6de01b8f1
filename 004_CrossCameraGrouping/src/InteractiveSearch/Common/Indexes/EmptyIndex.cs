/*
 * Placeholder signature for objects with class value -1: it never matches, reporting
 * float.MaxValue as the distance, and serializes to an empty array that IndexFactory turns back
 * into a new EmptyIndex.
 */
using System;
using Gardalor.Analysis;
using CrossCameraGrouping;

namespace InteractiveSearch.Common.Indexes
{
    [Serializable]
    [ArchiveAccess.Configurable]
    public class EmptyIndex : IMotionObjectSignature
    {
        public PossibleClasses ObjectClass => (PossibleClasses)(-1);

        public int ObjectSubClass => 0;

        public bool Compare(IMotionObjectSignature index, out float dist)
        {
            dist = float.MaxValue;
            return false;
        }

        public double SimilarThreshold => 0;

        public byte[] Serialize()
        {
            return new byte[0];
        }
    }
}
