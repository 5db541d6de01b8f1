/*
 * Helpers for packed records exchanged with native code. GetSizeForAnalysis moves a pinned address
 * past the record header. GetValueForMemoryCheck checks both the size field and a trailing marker
 * value against the expected ones.
 */
using System.Runtime.InteropServices;
using System;

namespace Analysis.Bricks.Interop
{
    #region StringAndArrayHelptrs

    /// <summary>
    /// Checks records exchanged with native code against the managed structure. 
    /// </summary>
    public static class MarshalHelper
    {
        static unsafe int SmartPointer(PackedRecord a, int p)
        {
            // Reads the int found p element steps past Flag in the local copy of the record.
            int* value = (int*)(&a.Flag + p);
            return *value;
        }

        /// <summary>
        /// Skips the 4-byte header in front of pinned data.
        /// </summary>
        public static unsafe IntPtr GetSizeForAnalysis(IntPtr ptr)
        {
            byte* bptr = (byte*)ptr.ToPointer();
            // Moves the address forward by 4 bytes. For example, an address of 0x1000 becomes
            // 0x1004.
            return new IntPtr(bptr + 4);
        }

        public static void GetValueForMemoryCheck<Ta>(ref PackedRecord data, int p) where Ta : struct
        {
            int size = Marshal.SizeOf(typeof(Ta));

            // Id must equal the marshaled size of Ta. For example, a 16-byte Ta requires Id to be
            // 16.
            if (size != data.Id)
            {
                throw new MarshalingException("structure size mismatch");
            }

            int checkSum;
            unsafe
            {
                fixed (PackedRecord* record = &data)
                {
                    // Pins the referenced record and reads the int located size steps past Flag.
                    // That value must equal p, or the exception is thrown.
                    checkSum = *(int*)(&record->Flag + size);
                }
            }

            if (p != checkSum)
            {
                throw new MarshalingException("data type mismatch");
            }
        }
    }

    #endregion
}
