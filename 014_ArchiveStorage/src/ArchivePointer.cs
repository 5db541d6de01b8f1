/*
 * Pairs a file container with a native address; both are fixed at construction.
 */
using System;

namespace ArchiveStorage {
    class ArchivePointer {
        public readonly IFileContainer Container;
        public readonly IntPtr Address;

        public ArchivePointer(IFileContainer container, IntPtr address) {
            Container = container;
            Address = address;
        }
    }
}
