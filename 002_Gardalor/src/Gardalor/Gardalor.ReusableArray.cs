/*
 * A window defined by Offset and Length over a T[] that may be borrowed from an IReusableStorage
 * and shared by several consumers. Arrays taken from storage start with one consumer, and
 * AddConsumers and DelConsumers adjust that count atomically. When the count reaches exactly zero,
 * ReleaseData returns the array to the storage. Arrays wrapped from a caller's T[] have no
 * storage, so releasing them does nothing, and copies always get a fresh array of their own.
 */
using System;
using System.Threading;

namespace Gardalor
{
    public class ReusableArray<T> : IReleasable
    {
        protected readonly IReusableStorage<T> Storage;

        protected T[] RawData;

        protected int RawOffset;

        protected int RawLength;

        /// <summary>
        /// Changed only through Interlocked. For example, the storage constructor sets 1,
        /// AddConsumers(2) gives 3, DelConsumers(1) gives 2, and DelConsumers(2) gives 0, which
        /// releases the data.
        /// </summary>
        protected int ConsumersCount;

        public int Offset
        {
            get { return RawOffset; }
        }

        public int Length
        {
            get { return RawLength; }
        }

        public T[] Data
        {
            get { return RawData; }
        }

        public int Capacity
        {
            get { return RawData.Length; }
        }

        /// <summary>
        /// The index is relative to Offset and is bounded only by the underlying array, not by
        /// Length. With Offset 4 and Capacity 10, this[5] reads Data[9] and this[6] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public T this[int i]
        {
            get { return RawData[RawOffset + i]; }
            set { RawData[RawOffset + i] = value; }
        }

        public ReusableArray(T[] data, int offset, int length)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            RawData = data;
            RawOffset = offset;
            RawLength = length;
        }

        public ReusableArray(T[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            RawData = data;
            RawOffset = 0;
            RawLength = data.Length;
        }

        public ReusableArray(IReusableStorage<T> storage, int size)
        {
            if (storage == null)
            {
                throw new ArgumentNullException(nameof(storage));
            }
            Storage = storage;
            RawData = storage.AcquireData(size);
            RawOffset = 0;
            // Capacity is the length of whatever array AcquireData returned, so it can differ from
            // the size requested here.
            RawLength = size;
            AddConsumers(1);
        }

        public void SetLength(int newLength)
        {
            // Each setter checks only its own value against Capacity; keeping Offset + Length
            // within Capacity is left to the caller.
            if (newLength < 0 || newLength > RawData.Length)
                throw new ArgumentOutOfRangeException(nameof(newLength));
            RawLength = newLength;
        }

        public void SetOffset(int newOffset)
        {
            if (newOffset < 0 || newOffset > RawData.Length)
                throw new ArgumentOutOfRangeException(nameof(newOffset));
            RawOffset = newOffset;
        }

        public bool CanAdd()
        {
            // There is room while the end index is below Capacity. With Offset 2, Length 5 and
            // Capacity 8, 7 < 8 holds, so Add writes Data[7] and Length becomes 6; after that, 8 <
            // 8 fails.
            return RawOffset + RawLength < RawData.Length;
        }

        public void Add(T item)
        {
            if (!CanAdd())
                throw new Exception("Can't add");
            RawData[RawOffset + RawLength] = item;
            RawLength++;
        }

        public ReusableArray<T> GetCopy(int newCapacity)
        {
            var newData = new T[newCapacity];
            // Copies min(newCapacity, Length) items from Offset to index 0 of the new array.
            // Length 5 with newCapacity 3 keeps the first three items; with newCapacity 8 the copy
            // has Length 5 and Capacity 8. The copy has no storage and no consumers.
            int copyLength = newCapacity;
            if (copyLength > RawLength)
                copyLength = RawLength;
            Array.Copy(RawData, RawOffset, newData, 0, copyLength);
            return new ReusableArray<T>(newData, 0, copyLength);
        }

        public void AddConsumers(int cnt)
        {
            Interlocked.Add(ref ConsumersCount, cnt);
        }

        public void DelConsumers(int cnt)
        {
            // Release happens only when the count lands on exactly zero, so every acquire must be
            // matched by exactly one release.
            if (Interlocked.Add(ref ConsumersCount, -cnt) != 0) return;
            ReleaseData();
        }

        protected void ReleaseData()
        {
            if (Storage == null) return;
            Storage.ReleaseData(RawData);
        }
    }

    public static class ReusableArrayExtensions
    {
        public static ReusableArray<byte> AsReusableArray(this byte[] bytes)
        {
            return new ReusableArray<byte>(bytes);
        }

        public static byte[] GetBytesCopy(this ReusableArray<byte> reusableArray)
        {
            var res = new byte[reusableArray.Length];
            // BlockCopy counts bytes, which equals the element count only because the elements are
            // bytes.
            Buffer.BlockCopy(reusableArray.Data, reusableArray.Offset, res, 0, res.Length);
            return res;
        }

        public static ReusableArray<byte> GetCopyOptimizedForBytes(this ReusableArray<byte> reusableArray, int newCapacity)
        {
            var newData = new byte[newCapacity];
            int copyLength = newCapacity;
            if (copyLength > reusableArray.Length)
                copyLength = reusableArray.Length;
            Buffer.BlockCopy(reusableArray.Data, reusableArray.Offset, newData, 0, copyLength);
            return new ReusableArray<byte>(newData, 0, copyLength);
        }
    }
}
