/*
 * Public pair of first and last port numbers, with no validation.
 */
namespace Gardalor.Common
{
    public class PortRange
    {
        public int first;
        public int last;
    }
}
