using System;

namespace FaceStorage
{
    /// <summary>
    /// Scores how alike two feature patterns are; implementations hold resources released through
    /// Dispose.
    /// </summary>
    public interface IFaceSimilarityScorer : IDisposable
    {
        /// <param name="pattern1">Паттерн 1</param>
        /// <param name="pattern2">Паттерн 2</param>
        float ComputeSimilarity(float[] pattern1, float[] pattern2);
    }
}
