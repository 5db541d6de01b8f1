/*
 * LoaderState collects the results of one archive load: the indexes recorded per location, the
 * loaded file pointers, the locations no index matched, and the failed and trimmed indexes.
 * IndexKey identifies an index file by an index id and a folder id.
 */
using Gardalor.NewArchive;
using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    internal class LoaderState
    {
        public readonly FileIndex<IndexAssociation> fileEntries = new FileIndex<IndexAssociation>();
        public readonly List<IntPtr> loadedFilePointers = new List<IntPtr>();
        public readonly List<IItemLocation> fileInitializers = new List<IItemLocation>();
        public readonly List<ArchiveIndex> failedIndexes = new List<ArchiveIndex>();
        public readonly List<ArchiveIndex> loadedIndexes = new List<ArchiveIndex>();
    }

    struct IndexKey
    {
        public readonly Guid indexId;
        public readonly Guid folderId;


        public IndexKey(Guid indexId, Guid folderId)
        {
            this.indexId = indexId;
            this.folderId = folderId;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetSize()
        {
            return ArchiveCommon.HeaderCodec.GetHeaderSize() + 32;
        }

        /// <summary>
        /// Compares the index ids first and then the folder ids. Any object that is not an
        /// IndexKey, including null, gives false.
        /// </summary>
        public bool IsSameKey(object obj)
        {
            if (!(obj is IndexKey))
            {
                return false;
            }

            IndexKey other = (IndexKey) obj;

            Guid id = indexId;
            if (id.Equals(other.indexId))
            {
                id = folderId;
                return id.Equals(other.folderId);
            }

            return false;
        }
    }
}
