/*
 * Read-only float Variance taken from the VoL output that CVVoLProcessor and CVFaceVoLProcessor
 * share.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeVoLOutputData : SafeData<VoLOutputData>
    {
        public float Variance
        {
            get { return Target.Variance; }
        }

        internal SafeVoLOutputData(VoLOutputData target) : base(target)
        {
        }
    }
}
