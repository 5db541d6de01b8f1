/*
 * Caches per-handle directory contents in two dictionaries keyed by IntPtr. Names are stored as
 * TimedPositionRecord arrays and blocks as PackedDateRange arrays. Register converts and stores
 * both parts, Resolve converts them back into a new ArchiveDirectory, and Release drops both. One
 * lock guards every operation, so the two maps are always read and changed together.
 */
using System;
using System.Collections.Generic;

namespace ArchiveStorage {
    class NativeBufferCache : IHandleTable {
        private readonly Gardalor.Util.UnmanagedArrayDictionary<IntPtr, TimedPositionRecord> namesByHandle =
            new Gardalor.Util.UnmanagedArrayDictionary<IntPtr, TimedPositionRecord>();
        private readonly Gardalor.Util.UnmanagedArrayDictionary<IntPtr, PackedDateRange> blocksByHandle =
            new Gardalor.Util.UnmanagedArrayDictionary<IntPtr, PackedDateRange>();
        private readonly object syncRoot = new object();

        public void Register(IntPtr handle, ArchiveDirectory directory) {
            lock (syncRoot) {
                // Registering a handle again replaces both previously stored arrays.
                namesByHandle[handle] = TimedPositionRecord.FromTimedArray(directory.Names);
                blocksByHandle[handle] = PackedDateRange.PackAll(directory.Blocks);
            }
        }

        public ArchiveDirectory Resolve(IntPtr handle) {
            lock (syncRoot) {
                TimedPositionRecord[] names;
                // A handle missing from either map resolves to null rather than to a partial
                // directory.
                if (!namesByHandle.TryGetValue(handle, out names)) {
                    return null;
                }

                PackedDateRange[] blocks;
                if (!blocksByHandle.TryGetValue(handle, out blocks)) {
                    return null;
                }

                // Each call builds a new ArchiveDirectory from the stored arrays.
                return new ArchiveDirectory(TimedPositionRecord.ToTimedArray(names),
                    PackedDateRange.UnpackAll(blocks));
            }
        }

        public void Release(IntPtr handle) {
            lock (syncRoot) {
                namesByHandle.Remove(handle);
                blocksByHandle.Remove(handle);
            }   
        }
    }
}
