/*
 * Looks up an index in the held list by the GUID stored in its key.
 */
using Gardalor.NewArchive;
using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    internal class ArchiveIndexFinder
    {
        public readonly FileIndex<IndexAssociation> Associations;
        public readonly List<ArchiveIndex> Indexes;

        public ArchiveIndexFinder(FileIndex<IndexAssociation> associations, List<ArchiveIndex> indexes)
        {
            this.Associations = associations;
            this.Indexes = indexes;
        }

        /// <summary>
        /// Возвращает связанный индекс этого файла.
        /// </summary>
        public ArchiveIndex FindIndexByGuid(Guid guid)
        {
            // Scans the list in order and returns the first index whose key GUID matches. A GUID
            // that is not found throws ArchiveInternalException instead of returning null.
            foreach (ArchiveIndex index in this.Indexes)
            {
                Guid indexId = index.Key.indexId;

                if (indexId.Equals(guid))
                {
                    return index;
                }
            }

            throw new ArchiveInternalException("Did not find the index with a given GUID");
        }
    }
}
