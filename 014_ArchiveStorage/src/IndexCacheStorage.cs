/*
 * Plain holders for index caching. They pair a native handle with its directory, hold lists of
 * read, completed and write requests, and attach a timestamp to an item.
 */
using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    class HandleDataPair
    {
        public readonly IntPtr Handle;
        public readonly ArchiveDirectory Data;

        public HandleDataPair(IntPtr handle, ArchiveDirectory data)
        {
            Handle = handle;
            Data = data;
        }
    }

    class RequestQueues
    {
        /// <summary>
        /// The list references never change, but their contents can, and this class does not
        /// synchronize access to them.
        /// </summary>
        public readonly List<TimestampedItem<ArchivePointer>> ReadRequests = new List<TimestampedItem<ArchivePointer>>();
        public readonly List<TimestampedItem<ArchivePointer>> CompletedReads = new List<TimestampedItem<ArchivePointer>>();
        public readonly List<TimestampedItem<ArchiveIndex>> WriteRequests = new List<TimestampedItem<ArchiveIndex>>();
    }

    class TimestampedItem<T>
    {
        /// <summary>
        /// Both fields are public and writable, so holders can refresh the timestamp in place.
        /// </summary>
        public T Item;
        public DateTime Timestamp;

        public TimestampedItem(T item, DateTime timestamp)
        {
            Item = item;
            Timestamp = timestamp;
        }
    }
}
