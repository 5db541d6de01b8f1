/*
 * Generic base for float image updaters: the options type is left open, while every subclass
 * shares FloatImageUpdaterData as input and SafeFloatImageUpdaterResult as output.
 */
using System.Drawing.Imaging;

namespace Analysis.Bricks
{
    using Base;

    public abstract class FloatImageUpdater<FIUOPT> : Updatable<FIUOPT, FloatImageUpdaterData, FloatImageUpdaterResult> where FIUOPT : struct
    {
        protected override unsafe SafeData<FloatImageUpdaterResult> ConvertResult(UpdateResult* resptr)
        {
            FloatImageUpdaterResult* res = (FloatImageUpdaterResult*)resptr;
            return new SafeFloatImageUpdaterResult(*res);
        }
    }
}
