/*
 * FireMask dereferences the native mask pointer on each read and wraps the resulting struct in a
 * new SafeMask.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeFireOutputData : SafeData<FireOutputData>
    {
        public unsafe SafeMask FireMask
        {
            get { return new SafeMask(*Target.FireMask); }
        }

        internal SafeFireOutputData(FireOutputData target) : base(target)
        {
        }
    }
}
