/*
 * Holds one channel's cumulative in and out counts, keyed by the channel's Guid.
 */
using System;
using System.Linq.Expressions;

namespace Alrelin.IntDet
{
    [Serializable]
    [IsZkAttribute]
    public struct CounterNode
    {
        public Guid Channel;
        public long In;
        public long Out;
    }
}
