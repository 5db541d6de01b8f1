/*
 * Image subtractor that supplies only the native factory and inherits result wrapping from
 * BinaryProcessor.
 */
namespace Analysis.Bricks
{
    public sealed class CVImageAbsSubtractor : BinaryProcessor
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr updatable;
            ImportDeclarations.CreateCVImageAbsSubtractor(out updatable, (BinaryImageOperationOptions*)opt);
            return updatable;
        }
    }
}
