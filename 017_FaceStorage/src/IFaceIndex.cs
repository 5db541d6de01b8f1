/*
 * Declares a disposable face index keyed by face id. It finds one or several matches and compares
 * byte or feature pairs.
 */
using System;
using System.Collections.Generic;
using FaceIndex = Gardalor.Analysis.PlatformExtensions.FaceEngineIndex;

namespace FaceStorage
{
    public interface IFaceIndex : IDisposable
    {
        void Add(FaceIndex index, Guid faceId);
        void Remove(Guid faceId);
        /// <summary>
        /// Out values are assigned on every normal return, so read faceId and sameness only after a
        /// true result.
        /// </summary>
        bool TryFindMatch(FaceIndex index, float requiredDentity, out Guid faceId,
            out double sameness);
        bool TryCompare(byte[] first, byte[] second, double requiredSameness,
            out double sameness);
        bool TryCompareFeatures(FaceIndex first, FaceIndex second, double requiredSameness,
            out double sameness);
        IReadOnlyList<Guid> FindMatches(FaceIndex indexes, float requiredDentity);
    }
}
