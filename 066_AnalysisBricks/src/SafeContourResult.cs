/*
 * Contour reads through the ObjContour pointer on every access, so that pointer must be non-null
 * and still point to valid memory.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeContourResult : SafeData<ContourResult>
    {
        public unsafe SafeContour Contour
        {
            get { return new SafeContour(*Target.ObjContour); }
        }

        internal SafeContourResult(ContourResult target) : base(target)
        {
        }
    }
}
