/*
 * Keeps the ordered file addresses of one archive sequence and lets callers walk them in both
 * directions. Each address is held in a list in insertion order, a hash set for membership,
 * forward and backward link maps for neighbour lookups, and a per-drive time index. Add and
 * RemoveFrame update all of these together and also notify a DeepnessCalculator that sees the list
 * through a read-only view. Enumerations and neighbour searches read each entry record by address
 * and skip files whose drive the lock manager does not report as locked.
 */
namespace ArchiveStorage
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    internal class ArchiveFileStack
    {
        #region Fields

        private readonly DeepnessCalculator _deletedHistory;
        private readonly IItemLockManager _driveCollector;
        private readonly Guid _id;

        /// <summary>
        /// Insertion order: index 0 is the first file added and the last index is the most recent
        /// one.
        /// </summary>
        private readonly List<IntPtr> _checksums = new List<IntPtr>();
        /// <summary>
        /// Maps each address to the one added after it.
        /// </summary>
        private readonly Dictionary<IntPtr, IntPtr> _neighborNodes = new Dictionary<IntPtr, IntPtr>();
        /// <summary>
        /// Maps each address to the one added before it.
        /// </summary>
        private readonly Dictionary<IntPtr, IntPtr> _bidirectionalLinks = new Dictionary<IntPtr, IntPtr>();
        private readonly HashSet<IntPtr> _checksumsHash = new HashSet<IntPtr>();
        private readonly DriveTimeIndex _fileSegmentCollector = new DriveTimeIndex();

        #endregion

        #region Constructors and Destructors

        public ArchiveFileStack(IItemLockManager _driveCollector, double maxRetentionHistory)
        {
            _id = Guid.NewGuid();
            this._driveCollector = _driveCollector;
            // The read-only wrapper reflects later changes to _checksums without letting the
            // calculator modify the list.
            var history = new System.Collections.ObjectModel.ReadOnlyCollection<IntPtr> (this._checksums);
            _deletedHistory = new DeepnessCalculator(history, maxRetentionHistory);
        }
        #endregion

        #region Methods

        public Guid Id()
        {
            return _id;
        }

        public double GetDeepness()
        {
            return _deletedHistory.GetDeepness();
        }

        public void Add(ArchivePointer _content)
        {
            IntPtr chesum = _content.Address;
            // The calculator is told before the lists change, so during this call its view does
            // not yet contain the new address.
            _deletedHistory.AddFile(_content);
            {
                // The new address is linked after the current last one; adding A, B, then C leaves
                // forward links A→B and B→C, and backward links B→A and C→B.
                if ( _checksums.Count > 0 )
                {
                    _neighborNodes[_checksums[_checksums.Count - 1]] = chesum;
                    _bidirectionalLinks[chesum] = _checksums[(_checksums.Count - 1)];
                }

                _checksumsHash.Add(chesum);
                _checksums.Add(chesum);
                _fileSegmentCollector.AddToDrive(_content);
            }
        }

        public void RemoveFrame(ArchivePointer _content)
        {
            IntPtr chesum = _content.Address;
            _deletedHistory.RemoveFile(_content);
            {
                _checksums.Remove(chesum);
                _checksumsHash.Remove(chesum);
                _fileSegmentCollector.RemoveFromDrive(_content);
                if ( _bidirectionalLinks.ContainsKey(chesum) && _neighborNodes.ContainsKey(chesum) )
                {
                    // Here next holds the predecessor, read from the backward map, and prev holds
                    // the successor, read from the forward map; with A→B→C, removing B sets A→C
                    // forward and C→A backward.
                    IntPtr next = _bidirectionalLinks[chesum];
                    IntPtr prev = _neighborNodes[chesum];

                    _neighborNodes[next] = prev;
                    _bidirectionalLinks[prev] = next;
                    _neighborNodes.Remove(chesum);
                    _bidirectionalLinks.Remove(chesum);
                }
                else
                {
                    // Only a predecessor exists, so the node is the tail and the predecessor's
                    // forward link is dropped.
                    if ( _bidirectionalLinks.ContainsKey(chesum) )
                    {
                        _neighborNodes.Remove(_bidirectionalLinks[chesum]);
                        _bidirectionalLinks.Remove(chesum);
                    }
                    else
                    {
                        // Only a successor exists, so the node is the head and the successor's
                        // backward link is dropped.
                        if ( _neighborNodes.ContainsKey(chesum) )
                        {
                            _bidirectionalLinks.Remove(_neighborNodes[chesum]);
                            _neighborNodes.Remove(chesum);
                        }
                    }
                }
            }
        }

        public ArchivePointer Items
        {
            get {
                // Returns null when empty; Items and Parent do not apply the drive-lock filter.
                if ( _checksums.Count == 0 )
                {
                    return null;
                }

                // Items is the first address added and Parent is the last.
                return ( new ArchivePointer((IFileContainer)EntryRecord.Read(_checksums[0]), _checksums[0]));
            }
        }

        public ArchivePointer Parent
        {
            get {
                if ( _checksums.Count == 0 )
                {
                    return null;
                }

                var chunkId = _checksums[_checksums.Count - 1];
                return ( new ArchivePointer((IFileContainer)EntryRecord.Read(chunkId), chunkId));
            }
        }

        public int FrameCount
        {
            get {
                return _checksums.Count;
            }
        }

        public IEnumerable<ArchivePointer> ForwardFrames
        {
            get {
                // Lazy: each record is read and its lock checked only as the caller iterates, from
                // oldest to newest insertion.
                foreach (IntPtr address in _checksums)
                {
                    var container = (IFileContainer)EntryRecord.Read(address);
                    if ( !_driveCollector.HasLock(container.FileInitializer.DriveId, ( false )) )
                    {
                        continue;
                    }

                    yield
                    return ( new ArchivePointer(container, address));
                }
            }
        }

        public IEnumerable<ArchivePointer> BackwardFrames
        {
            get {
                // Same filter as ForwardFrames, but walking from the last address added to the
                // first.
                for (var index = _checksums.Count - 1; index >= 0; index--)
                {
                    IntPtr chunkId = _checksums[index];
                    var container = (IFileContainer)EntryRecord.Read(chunkId);
                    if ( !_driveCollector.HasLock(container.FileInitializer.DriveId, ( false )) )
                    {
                        continue;
                    }

                    yield
                    return ( new ArchivePointer(container, chunkId));
                }
            }
        }

        public ArchivePointer GetNextFrame(ArchivePointer chunkContent)
        {
            return FindNeighbor(chunkContent, ( _neighborNodes ), ( _checksumsHash ), ( _driveCollector ));
        }

        public ArchivePointer GetPreviousFrame(ArchivePointer chunkContent)
        {
            return FindNeighbor(chunkContent, ( _bidirectionalLinks ), ( _checksumsHash ), ( _driveCollector ));
        }

        public bool Contains(ArchivePointer _content)
        {
            return _checksumsHash.Contains(_content.Address);
        }

        public bool TryGetFrameTime(Guid segmentId, out DateTime minFfs)
        {
            return _fileSegmentCollector.TryGetDriveOldest(segmentId, out minFfs);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Follows links from the current address until it reaches an address still in the set
        /// whose drive is locked. Returns null when a link is missing, which happens past either
        /// end. Addresses not in the set are stepped over.
        /// </summary>
        private ArchivePointer FindNeighbor(ArchivePointer currentContent,
                                            Dictionary<IntPtr, IntPtr> links, HashSet<IntPtr> hashSetCollection,
                                            IItemLockManager driveCollector)
        {
            var curr = currentContent.Address;
            IntPtr next;
            EntryRecord nextChunk;
            while (true)
            {
                if ( !links.ContainsKey(curr) )
                {
                    return ( null );
                }

                next = links[curr];
                if ( !hashSetCollection.Contains(next) )
                {
                    {
                        curr = next;
                        continue;
                    }
                }

                nextChunk = EntryRecord.Read(next);
                // A locked drive ends the search; otherwise the walk continues from this file, so
                // a run of files on unlocked drives is skipped.
                if ( driveCollector.HasLock(nextChunk.FileInitializer.DriveId, false) )
                {
                    break;
                }

                curr = next;
            }

            return ( new ArchivePointer((IFileContainer)nextChunk, next));
        }
        #endregion
    }
}
