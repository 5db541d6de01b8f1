/*
 * Hands out integer channel indexes from a fixed set using a concurrent stack, so no lock is
 * needed: Rent pops an index or throws when none remain, and Return pushes one back so it is the
 * next to be rented.
 */
namespace PeerConnectionManagement
{
    using System.Collections.Concurrent;
    using CloudMergeUtilities;

    class ChannelPool : IChannelPool
    {
        private readonly ConcurrentStack<int> _indexesStack = new ConcurrentStack<int>();

        public ChannelPool(int channelsCount)
        {
            // Pushes channelsCount values, 0 through channelsCount-1, so that index 0 is rented
            // first.
            for (var i = channelsCount - 1; i >= 0; i--)
            {
                _indexesStack.Push(i);
            }
        }

        public int Rent()
        {
            if (!_indexesStack.TryPop(out var result))
            {
                throw new ChannelBusyException("All channels are busy");
            }

            return result;
        }

        public void Return(int index)
        {
            // No check is made that the index came from Rent or is not already in the stack.
            _indexesStack.Push(index);
        }
    }
}
