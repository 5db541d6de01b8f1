/*
 * Clamps an integer into [min, max]; for example, 15 with bounds 0 and 10 gives 10.
 */
namespace Mp4Boxes
{
    public static class MathUtils
    {
        public static int Clamp(int value, int min, int max)
        {
            if (value < min) return min;

            if (value > max) return max;

            return value;
        }
    }
}
