/*
 * Input wrapper for CVContourCalculator: the public constructor stores a mask's Target and a
 * relative rectangle, and the internal one adopts an existing struct. ObjectMap builds a new
 * SafeMask on each read.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeContourCalcingInputData : SafeData<ContourCalcingInputData>
    {
        public SafeMask ObjectMap
        {
            get { return new SafeMask(Target.ObjectMap); }
        }

        public RelRect ObjectRect
        {
            get { return Target.ObjectRect; }
        }

        public SafeContourCalcingInputData(SafeMask objMap, RelRect objRect)
        {
            Target = new ContourCalcingInputData { ObjectMap = objMap.Target, ObjectRect = objRect};
        }

        internal SafeContourCalcingInputData(ContourCalcingInputData target) : base(target)
        {
        }
    }
}
