/*
 * Holds an index key and an array of native pointers to entry records. From these it derives a
 * serialized size, a record-by-record comparison with another index, and a copy of the array with
 * one element dropped. Sizes and comparisons read each record again through EntryRecord.Read, so
 * the pointers must stay valid for as long as the index is used.
 */
using System;
using System.Linq;

namespace ArchiveStorage
{
    internal class ArchiveIndex
    {
        private IntPtr[] filePointers;
        public readonly IndexKey Key;

        /// <summary>
        /// Returns the live array, not a copy. RemoveFileAt swaps in a new array, so an array
        /// fetched earlier keeps its old contents.
        /// </summary>
        public IntPtr[] GetFilePointers() => filePointers;
        private void SetFilePointers(IntPtr[] value) => filePointers = value;

        public ArchiveIndex(IndexKey key, IntPtr[] pointers)
        {
            this.Key = key;
            this.SetFilePointers(pointers);
        }

        public int CalculateSerializedSize()
        {
            // Adds the header, the key, a 4-byte int and each record's own size. For example, two
            // records of 100 and 150 bytes add 250.
            int v = ArchiveCommon.HeaderCodec.GetHeaderSize()
                    + this.Key.GetSize()
                    + sizeof(int)
                    + this
                        .GetFilePointers()
                        .Sum(intPtr => EntryRecord.Read(intPtr).ComputeSize());

            return v;
        }

        public Boolean IsSameAs(object obj)
        {
            if (!(obj is ArchiveIndex))
            {
                return false;
            }

            ArchiveIndex other = (ArchiveIndex)obj;

            if (!this.Key.IsSameKey(other.Key))
            {
                return false;
            }

            if (this.GetFilePointers().Length != other.GetFilePointers().Length)
            {
                return false;
            }

            // Records are compared position by position, so the same records in a different order
            // count as different.
            for (int i = 0; i < this.GetFilePointers().Length; i++)
            {
                EntryRecord ownRecord = EntryRecord.Read(this.GetFilePointers()[i]);
                EntryRecord otherRecord = EntryRecord.Read(other.GetFilePointers()[i]);

                if (!ownRecord.IsSameRecord(otherRecord))
                {
                    return false;
                }
            }

            return true;
        }

        public void RemoveFileAt(int position)
        {
            if (position < 0 || position >= this.GetFilePointers().Length)
            {
                throw new IndexOutOfRangeException("ArchiveIndex");
            }

            // With five pointers and position 2, items 0–1 are copied unchanged and items 3–4
            // shift down to slots 2–3. A copy is skipped when its range would be empty.
            IntPtr[] newPointers = new IntPtr[this.GetFilePointers().Length - 1];

            if (position > 0)
            {
                Array.Copy(this.GetFilePointers(), 0, newPointers, 0, position);
            }

            if (position < this.GetFilePointers().Length -
                1)
            {
                Array.Copy(this.GetFilePointers(), position + 1, newPointers, position, this.GetFilePointers().Length - position - 1);
            }

            this.SetFilePointers(newPointers);
        }
    }
}
