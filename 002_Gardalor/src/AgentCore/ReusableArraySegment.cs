using System;

namespace AgentCore
{
    public class ReusableArraySegment<T> : IRateLimiter
    {
        protected T[] array;
        protected int offset;
        protected int count;
        protected readonly IArrayPool<T> owner;
        protected int consumerCount;

        public int GetOffset()
        {
            return offset;
        }

        public int GetCount()
        {
            return count;
        }

        public T[] GetArray()
        {
            return array;
        }

        public int GetCapacity()
        {
            return array.Length;
        }

        public T GetItem(int index)
        {
            return array[offset + index];
        }

        public void SetItem(int index, T value)
        {
            array[offset + index] = value;
        }

        public ReusableArraySegment(T[] arr, int offset, int length)
        {
            if (arr == null)
                throw new ArgumentNullException("data");
            array = arr;
            this.offset = offset;
            count = length;
        }

        public ReusableArraySegment(T[] arr)
        {
            if (arr == null)
                throw new ArgumentNullException("data");
            array = arr;
            offset = 0;
            count = arr.Length;
        }

        public ReusableArraySegment(IArrayPool<T> storage, int maxLength)
        {
            if (storage == null)
                throw new ArgumentNullException("storage");
            owner = storage;
            array = storage.Rent(maxLength);
            offset = 0;
            count = maxLength;
            IncreaseRate(1);
        }

        public void SetCount(int newLength)
        {
            if (newLength < 0 || newLength > array.Length)
                throw new ArgumentOutOfRangeException("newLength");
            count = newLength;
        }

        public void SetOffset(int newOffset)
        {
            if (newOffset < 0 || newOffset > array.Length)
                throw new ArgumentOutOfRangeException("newOffset");
            offset = newOffset;
        }

        public bool CanAppend()
        {
            return offset + count < array.Length;
        }

        public void Append(T v)
        {
            if (!CanAppend())
                throw new Exception("Can't add");
            array[offset + count] = v;
            count++;
        }

        public ReusableArraySegment<T> CloneWithCapacity(int newMaxLength)
        {
            T[] arr = new T[newMaxLength];
            int len = newMaxLength;
            if (len > count)
                len = count;
            System.Array.Copy(array, offset, arr, 0, len);
            return new ReusableArraySegment<T>(arr, 0, len);
        }

        public void IncreaseRate(int cnt)
        {
            System.Threading.Interlocked.Add(ref consumerCount, cnt);
        }

        public void DecreaseRate(int cnt)
        {
            if (System.Threading.Interlocked.Add(ref consumerCount, -cnt) == 0)
                ReturnToOwner();
        }

        protected void ReturnToOwner()
        {
            if (owner != null)
                owner.Return(array);
        }

    }
}
