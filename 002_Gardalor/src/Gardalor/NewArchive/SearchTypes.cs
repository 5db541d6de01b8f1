/*
 * Search modes; values from Less onward double, skipping 3.
 */
namespace Gardalor.NewArchive
{
    public enum SearchTypes
    {
        Nearest = 0,
        Greater = 1,
        Less = 2,
        GreaterOrEqual = 4,
        LessOrEqual = 8,
        NearestIFrame = 16,
    }
}
