/*
 * Implements IValueValidator by returning Timeouts.IsExpired for the given value and threshold.
 */
namespace Mp4Boxes
{
    internal class DelayPolicy : IValueValidator
    {
        public bool IsWithinRange(int value, double threshold)
        {
            return Timeouts.IsExpired(value, threshold);
        }
    }
}
