/*
 * Object signature contract: class and subclass, comparison giving a difference, similarity
 * threshold, serialization.
 */
using Gardalor.Analysis;

namespace CrossCameraGrouping
{
    public interface IMotionObjectSignature
    {
        PossibleClasses ObjectClass { get; }
        int ObjectSubClass { get; }
        bool Compare(IMotionObjectSignature idxtocmp, out float diff);
        double SimilarThreshold { get; }
        byte[] Serialize();
    }
}
