/*
 * Treats a group as full once it holds 1000 or more file pointers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    internal class FileCountIndexCollection : IndexCollection
    {
        protected override bool IsGroupFull(IEnumerable<IntPtr> filePointers)
        {
            return filePointers.Count() >= 1000;
        }
    }
}
