/*
 * Lists grid layouts, most valued by their cell count.
 */
namespace CameraView.Grids
{
    public enum GridTypes
    {
        GridTypeUnknown = 0,
        GridType1 = 1,
        GridType2 = 2,
        GridType4 = 4,
        /// <summary>
        /// Values of 1000 plus the cell count keep 3x2 and 4x2 distinct from GridType6 and
        /// GridType8.
        /// </summary>
        GridType3x2 = 1006,
        GridType6 = 6,
        GridType7 = 7,
        GridType4x2 = 1008,
        GridType8 = 8,
        GridType9 = 9,
        GridType10 = 10,
        GridType12 = 12,
        GridType13 = 13,
        GridType16 = 16,
        GridType20 = 20,
        GridType24 = 24,
        GridType25 = 25,
        GridType36 = 36,
        GridType64 = 64,
        GridType100 = 100
    }
}
