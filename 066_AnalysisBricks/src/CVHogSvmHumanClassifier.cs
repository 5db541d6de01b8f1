/*
 * Classifier created through the CreateCVHogSvmHumanClassifer declaration, whose EntryPoint binds
 * it to the export CreateCVHogSvmHumanClassifier; result conversion comes from
 * ClassificationProcessor.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public sealed class CVHogSvmHumanClassifier : ClassificationProcessor
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr cls;
            ImportDeclarations.CreateCVHogSvmHumanClassifer(out cls, (ClassificationOptions*)opt);
            return cls;
        }
    }

}
