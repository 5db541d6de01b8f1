/*
 * Contour clusterer that only supplies the native factory; result conversion comes from Clusterer.
 */
namespace Analysis.Bricks
{
    public sealed class CVClustererContours : Clusterer
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr cls;
            ImportDeclarations.CreateCVClustererContours(out cls, (ClustererOptions*)opt);
            return cls;
        }
    }
}
