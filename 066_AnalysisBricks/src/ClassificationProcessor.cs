/*
 * Shared base for classifiers: it reads the process result as a ClassificationResult and wraps a
 * copy in SafeClassificationResult, leaving each subclass only its native factory.
 */
using System.Drawing.Imaging;
using Analysis.Base;

namespace Analysis.Bricks
{
    public abstract class ClassificationProcessor
        : Processor<ClassificationOptions, ClassificationData, ClassificationResult>
    {
        protected override unsafe SafeData<ClassificationResult> ConvertResult(ProcessResult* resptr)
        {
            ClassificationResult* res = (ClassificationResult*)resptr;
            return new SafeClassificationResult(*res);
        }
    }
}
