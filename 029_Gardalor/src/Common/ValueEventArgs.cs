/*
 * Event data holding one readonly object value, which may be null.
 */
namespace Gardalor.Common
{
    public class ValueEventArgs : System.EventArgs
    {
        public readonly object Value;
        public ValueEventArgs(object tag)
        {
            Value = tag;
        }
    }
}
