/*
 * Combines two NativeFloatMatrix values into a k9WQHPmqnyj3CeJgkNcN, storing each matrix's
 * mfjmxIhPTUW field in NJXmqzUWW0g and SplmaYsEQ9k in argument order.
 */
namespace Analysis.Bricks.Interop
{
    public class PairView : NativeViewBase<k9WQHPmqnyj3CeJgkNcN>
    {
        public PairView(NativeFloatMatrix first, NativeFloatMatrix second)
        {
            mfjmxIhPTUW = new k9WQHPmqnyj3CeJgkNcN
            {
                NJXmqzUWW0g = first.mfjmxIhPTUW,
                SplmaYsEQ9k = second.mfjmxIhPTUW,
            };
        }
    }
}
