/*
 * Maps every byte index to itself, so BitReader reads bytes in their stored order.
 */
using System.Collections.Concurrent;
using System.CodeDom.Compiler;

namespace Mp4Boxes
{
    internal class PassThroughContext : BitContextModel
    {
        public override int Predict(BitReader reader, int byteIndex)
        {
            return byteIndex;
        }
    }
}
