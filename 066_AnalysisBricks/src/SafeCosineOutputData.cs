/*
 * Read-only wrapper exposing the native Cosine value produced by CVCosineSimilarity.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeCosineOutputData : SafeData<CosineOutputData>
    {
        public double Cosine
        {
            get { return Target.Cosine; }
        }

        internal SafeCosineOutputData(CosineOutputData target) : base(target)
        {
        }
    }
}
