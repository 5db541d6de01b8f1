/*
 * Modes are numbered 0 to 4 in declared order, and legacy integer modes are cast onto these
 * numbers.
 */
namespace FaceDetector.Common
{
    public enum FdModes
    {
        Basic,
        OptimizedQuality,
        OptimizedSuperQuality,
        SimpleDetection,
        FitToFace
    }
}
