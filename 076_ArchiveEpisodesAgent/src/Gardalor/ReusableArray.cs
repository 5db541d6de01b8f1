/*
 * Pooled array window: a T[] with Offset, Length and Capacity, taken from an IReusableStorage and
 * handed back to it when an atomic consumer count falls to zero. Callers raise the count with
 * AddConsumers and lower it with DelConsumers. The extensions wrap plain byte arrays and copy
 * windows out.
 */
using System;
using System.Threading;

namespace Gardalor {
    /// <summary>
    /// спорная структура прототипа использования ресурсов в цепочке обработки 
    /// </summary>
    public class ReusableArray<T> : IReleasable {
        protected T[] RawData;
        protected int RawOffset;
        protected int RawLength;
        protected readonly IReusableStorage<T> Storage;
        protected int ConsumersCount; // за пределы класса выносить, обнулять его не следует

        public int Offset => RawOffset; // здесь все Raw, но все равно вернём
        public int Length => RawLength;
        public T[] Data => RawData; // да, все равно выносим вовне, но что делать с теми кусками просчёта, что выходят за Offset/Length, делать или нет?
        public int Capacity { get; }

        /// <summary>
        /// The index is relative to Offset and is checked only against the array's own bounds, not
        /// against Length.
        /// </summary>
        public T this[int i] {
            get => Data[Offset + i];
            set => Data[Offset + i] = value;
        }

        /// <summary>
        /// Compared only with Capacity: with Capacity 10, SetLength(10) passes and SetLength(11)
        /// throws.
        /// </summary>
        public void SetLength(int newLength) {
            if (newLength > Capacity) {
                throw new ArgumentOutOfRangeException(nameof(newLength));
            }

            RawLength = newLength;
        }

        /// <summary>
        /// The window must fit: with Length 6 and Capacity 10, SetOffset(4) passes and SetOffset(5)
        /// throws, since 6 + 5 &gt; 10.
        /// </summary>
        public void SetOffset(int newOffset) {
            if (newOffset < 0) {
                throw new ArgumentOutOfRangeException(nameof(newOffset));
            }

            if ((RawLength + newOffset) > Capacity) {
                throw new ArgumentOutOfRangeException(nameof(newOffset));
            }

            RawOffset = newOffset;
        }

        public bool CanAdd() {
            return Offset + Length < Capacity;
        }

        /// <summary>
        /// Grows Length first, so a full array throws before anything is written; the item lands at
        /// Data[Offset + old Length].
        /// </summary>
        public void Add(T item) {
            SetLength(Length + 1);
            this[Length - 1] = item;
        }

        /// <summary>
        /// Copies only the current window into a new array from Storage, then gives the copy the
        /// same Length.
        /// </summary>
        public ReusableArray<T> GetCopy(int newCapacity) {
            var result = Storage.GetNextArray(null, newCapacity);
            Array.Copy(Data, Offset, result.Data, result.Offset, Length);
            result.SetLength(Length);
            return result;
        }

        public void AddConsumers(int cnt) => Interlocked.Add(ref ConsumersCount, cnt);

        /// <summary>
        /// Release happens only when the count reaches exactly zero: from 2, DelConsumers(1) leaves
        /// 1, and a second call reaches 0 and calls ReleaseData.
        /// </summary>
        public void DelConsumers(int cnt) {
            var context = Interlocked.Add(ref ConsumersCount, -cnt);
            if (context == 0) ReleaseData();
        }

        protected void ReleaseData() => Storage.ReleaseData(this);
    }

    public static class ReusableArrayExtensions {
        public static ReusableArray<byte> AsReusableArray(this byte[] bytes) => new ReusableArray<byte>(bytes, 0, bytes.Length, int.MaxValue, null);

        public static byte[] GetBytesCopy(this ReusableArray<byte> reusableArray) {
            var arr = new byte[reusableArray.Length];
            Array.Copy(reusableArray.Data, reusableArray.Offset, arr, 0, reusableArray.Length);
            return arr;
        }

        /// <summary>
        /// When the window spans the whole capacity from 0, it is copied into a new plain array and
        /// newCapacity is ignored; otherwise GetCopy draws the copy from Storage.
        /// </summary>
        public static ReusableArray<byte> GetCopyOptimizedForBytes(this ReusableArray<byte> reusableArray, int newCapacity) {
            if (reusableArray.Offset == 0 && reusableArray.Length == reusableArray.Capacity) {
                return new ReusableArray<byte>(reusableArray.GetBytesCopy(), 0, reusableArray.Length);
            } else {
                return reusableArray.GetCopy(newCapacity);
            }
        }
    }
}
