using HeatMapCaching;

namespace HeatMaps.Common
{
    /// <summary>
    /// Represents motion activity presented as rectangular area of values
    /// </summary>
    public class MotionActivity<T>
    {
        public T[] Field;      //  Value of activity in a point
        public int Width;      //  Field width
        public int Height;     //  Field heigth

        // Period in seconds for which motion activity was calculated
        public int Period;
    }
}
