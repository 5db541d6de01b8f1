/*
 * Routes archive indexes into per-bucket pending queues and throttles incoming archive pointers
 * against a size budget. ChannelRouter asks the classifier for a bucket from the first file
 * pointer of an index and registers the index with that bucket's queue, while Broadcast removes an
 * index from every queue. ThrottlerBase checks each event against the budget under a lock. If the
 * event does not fit, the oldest queued charges are drained and their handles released, and a
 * second check then commits the pointer or releases its handle at once. BudgetThrottler keeps the
 * running size total that the queued base adds to and subtracts from.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ArchiveStorage
{
    internal class ChannelRouter
    {
        private readonly List<IPendingQueue> _CamerasOfChannel;
        private readonly AgeClassifier _sdk;

        public ChannelRouter(AgeClassifier sdk)
        {
            _CamerasOfChannel = new List<IPendingQueue>();
            _sdk = sdk;
            // The list holds one queue per bucket reported by the classifier, and Route indexes it
            // directly by the returned bucket id.
            for (int i = 0; i < _sdk.BucketCount(); i++)
            {
                _CamerasOfChannel.Add(new FileCountIndexCollection());
            }
        }

        public void Route(ArchiveIndex index)
        {
            // Indexes with no file pointers are not registered with any queue.
            if (index.GetFilePointers().Length != 0)
            {
                int id = _sdk.GetBucket(EntryRecord.Read(index.GetFilePointers()[0]));
                _CamerasOfChannel[id].Register(index);
            }
        }

        public ReadOnlyCollection<IPendingQueue> GetChannels()
        {
            // The wrapper blocks changes to the list, but callers still reach the queue objects
            // themselves.
            return new ReadOnlyCollection<IPendingQueue>(_CamerasOfChannel);
        }

        public void Broadcast(ArchiveIndex index)
        {
            foreach (IPendingQueue camerasOfChannel in _CamerasOfChannel)
            {
                camerasOfChannel.Remove(index);
            }
        }
    }

    internal abstract class ThrottlerBase : IEventListener
    {
        protected readonly IHandleTable host;
        protected readonly object syncRoot = new object();

        protected ThrottlerBase(IHandleTable handleTable)
        {
            host = handleTable;
        }

        protected abstract bool CanAdd(ArchivePointer pointer, ArchiveDirectory directory);
        protected abstract void Drain();
        protected abstract void Commit(ArchivePointer pointer, ArchiveDirectory directory);

        public void HandleEvent(ArchivePointer pointer, ArchiveDirectory directory)
        {
            // Drain runs at most once per event, so if the pointer still does not fit afterwards,
            // its handle is released rather than queued.
            lock (syncRoot)
            {
                if (!CanAdd(pointer, directory))
                {
                    Drain();
                }

                if (CanAdd(pointer, directory))
                {
                    Commit(pointer, directory);
                    return;
                }

                Release(pointer.Address);
            }
        }

        protected void Release(IntPtr handle)
        {
            host.Release(handle);
        }
    }

    internal struct QueuedCharge
    {
        public readonly IntPtr Handle;
        public readonly int Amount;

        public QueuedCharge(IntPtr handle, int amount)
        {
            Handle = handle;
            Amount = amount;
        }
    }

    internal abstract class QueuedThrottler : ThrottlerBase
    {
        private const int FiveProcentsDivider = 5;

        private readonly Queue<QueuedCharge> _CamerasItems = new Queue<QueuedCharge>();

        protected QueuedThrottler(IHandleTable handleTable) : base(handleTable)
        {
        }

        protected override void Drain()
        {
            if (_CamerasItems.Count == 0)
            {
                return;
            }

            // A fifth of the queued charges, but at least one, are dropped oldest first; 12 queued
            // gives 2, and 3 queued gives 1.
            int cameras_to_delete = Math.Max(_CamerasItems.Count / FiveProcentsDivider, 1);
            for (int i = 0; i < cameras_to_delete; ++i)
            {
                QueuedCharge item = _CamerasItems.Dequeue();

                // Subtracting the stored amount keeps the running total matched to the charges
                // still queued.
                Apply(item.Amount, false);
                Release(item.Handle);
            }
        }

        protected override void Commit(ArchivePointer pointer, ArchiveDirectory directory)
        {
            // The size is stored with the handle, so Drain later subtracts this same amount.
            QueuedCharge item = new QueuedCharge(pointer.Address, directory.ComputeSize());
            _CamerasItems.Enqueue(item);

            Apply(item.Amount, true);
        }

        protected abstract void Apply(int diff, bool add);
    }

    internal class BudgetThrottler : QueuedThrottler
    {
        private long _RecordSize;
        private readonly long _RecordLimit;

        public BudgetThrottler(IHandleTable handleTable, long recordLimit) : base(handleTable)
        {
            _RecordLimit = recordLimit;
        }

        protected override bool CanAdd(ArchivePointer pointer, ArchiveDirectory directory)
        {
            // With a limit of 100 and a total of 90, a size of 20 gives 110, so HandleEvent drains
            // before checking again.
            return _RecordSize + directory.ComputeSize() <= _RecordLimit;
        }

        protected override void Apply(int diff, bool add)
        {
            if (add)
            {
                _RecordSize += diff;
            }
            else
            {
                _RecordSize -= diff;
            }
        }
    }

    internal static class MemoryUtil
    {
        public static void Collect()
        {
            // Forces an immediate collection of all generations up to 2.
            GC.Collect(2, GCCollectionMode.Forced);
        }
    }
}
