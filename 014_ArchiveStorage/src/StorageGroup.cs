/*
 * Groups archive files into ArchiveFileStack runs kept ordered by the begin time of each run's
 * Items, and presents them as one collection. Add puts a file in the nearest fitting run, else the
 * newest run, else a new run. A map from file address to run Id lets removal and neighbour lookups
 * go straight to the owning run. GetTimeRatio sums the runs' own deepness, the gaps between runs
 * and the tail up to now, with GetDeepnessLimit as the gap limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    abstract class StorageGroup : IItemCollection
    {
        readonly IItemLockManager _lockManager;

        readonly List<ArchiveFileStack> _filesStorages = new List<ArchiveFileStack>();
        long _fileSize;
        /// <summary>
        /// Each placed file's address maps to the Id of its run; RemoveFrame deletes the entry.
        /// </summary>
        readonly Dictionary<IntPtr, Guid> _fileToStorageId = new Dictionary<IntPtr, Guid>();

        /// <summary>
        /// Assigned only when a new run is created, so TryAddToPrevFilesStorage offers the most
        /// recently created run.
        /// </summary>
        ArchiveFileStack _fsToAddFile;

        protected StorageGroup(IItemLockManager lockManager) => _lockManager = lockManager;

        protected abstract double GetDeepnessLimit();


        /// <summary>
        /// Needs at least one run, since Last() throws on an empty list. Gaps run from Parent of
        /// run i to Items of run i+1, each dropped if it reaches the limit, and then the time from
        /// the last run's Parent to dtNow is added.
        /// </summary>
        public double GetTimeRatio(DateTime dtNow)
        {
            var sw = new SlowOperationLogger(1500);
            sw.Start("start GetSourceDeepnessInDays");

            double lsSumm, consStat;

            lsSumm = _filesStorages.Sum(t => t.GetDeepness());

            sw.Stop("GetSourceDeepnessInDays 1 (_filesStorages.Count): " + _filesStorages.Count);

            consStat = GetDeepnessLimit();

            for (int i = 0; i < _filesStorages.Count - 1; i++)
            {
                lsSumm += DeepnessCalculator.GetGapInDays(
                    _filesStorages[i].Parent.Container,
                    _filesStorages[i + 1].Items.Container,
                    consStat);
            }

            sw.Stop("GetSourceDeepnessInDays 2");
            lsSumm += DeepnessCalculator.GetTailDeepness(_filesStorages.Last().Parent.Container,
                dtNow,
                consStat);

            sw.Stop("GetSourceDeepnessInDays 3");

            return lsSumm;
        }

        public void Add(ArchivePointer a)
        {
            var file = a.Container;
            // The size total grows before placement, whichever run takes the file.
            _fileSize += file.FileHeader.Length;

            if (TryAddToExistStorages(a))
            {
                return;
            }

            if (TryAddToPrevFilesStorage(a))
            {
                return;
            }
            
            AddToNewFilesStorage(a);
        }

        private void AddToNewFilesStorage(ArchivePointer a)
        {
            var file = a.Container;
            var address = a.Address;

            var pos = _filesStorages.Count;
            // Scans from the end to insert after the last run that begins no later than the file.
            // Runs beginning 08:00, 10:00 and 14:00 with a file at 11:00 stop at pos 2, between
            // the second and third runs.
            for (; pos > 0; pos--)
            {
                if (file.FileHeader.Name.Time >= _filesStorages[pos - 1].Items.Container.FileHeader.Name.Time)
                {
                    break;
                }
            }

            var deepness = GetDeepnessLimit();
            var fs = new ArchiveFileStack(_lockManager, deepness);
            _fileToStorageId[address] = fs.Id();
            _filesStorages.Insert(pos, fs);
            _filesStorages[pos].Add(a);
            _fsToAddFile = fs;
        }

        private bool TryAddToPrevFilesStorage(ArchivePointer a)
        {
            var file = a.Container;
            var address = a.Address;

            // A run is a candidate only if it holds fewer than 50000 frames and has a Parent.
            var b = _fsToAddFile != null && _fsToAddFile.FrameCount < 50000 && _fsToAddFile.Parent != null;

            if (b)
            {
                var dt = file.FileHeader.Name.Time;
                var dtt = _fsToAddFile.Parent.Container.FileHeader.Category.Time;

                // The file is accepted only if it begins within 10 minutes either side of the
                // Parent's end time. A Parent ending at 12:00 takes a file at 12:08 but not one at
                // 12:11.
                if ((dtt - dt).TotalMinutes > 10)
                {
                    b = false;
                }

                if ((dt - dtt).TotalMinutes > 10)
                {
                    b = false;
                }
            }

            if (b)
            {
                _fsToAddFile.Add(a);
                _fileToStorageId[address] = _fsToAddFile.Id();
                return true;
            }

            return false;
        }

        private bool TryAddToExistStorages(ArchivePointer a)
        {
            //check all existed filesStorages for possible time gap inside 24h
            var b = double.MaxValue;
            ArchiveFileStack fs = null;
            // Picks the run whose Parent begins latest but not after the file, skipping runs of
            // 50000 frames or more. Parents at 08:00 and 11:00 with a file at 12:00 give 240 and
            // 60 minutes, so the 11:00 run wins.
            foreach (var fileStack in _filesStorages)
            {
                if (fileStack.FrameCount < 50000)
                {
                    var dtt = fileStack.Parent.Container.FileHeader.Name.Time;
                    var minutes = a.Container.FileHeader.Name.Time.Subtract(dtt).TotalMinutes;
                    if (minutes >= 0
                        && b > minutes)
                    {
                        b = minutes;
                        fs = fileStack;
                    }
                }
            }

            // The nearest run is used only if it lies less than 24 * 60 = 1440 minutes back.
            if (fs != null
                && b < 24 * 60)
            {
                fs.Add(a);
                _fileToStorageId[a.Address] = fs.Id();
                return true;
            }

            return false;
        }

        public void RemoveFrame(ArchivePointer a)
        {
            var file = a.Container;
            var address = a.Address;

            _fileSize -= file.FileHeader.Length;

            if (!_fileToStorageId.TryGetValue(address, out var storageGuid))
                return;

            _fileToStorageId.Remove(address);

            var fss = _filesStorages;
            for (var i = 0; i < fss.Count; i++)
            {
                var obj = fss[i];
                if (obj.Id().Equals(storageGuid))
                {
                    obj.RemoveFrame(a);
                    // A run left with no frames is dropped from the list.
                    if (obj.FrameCount == 0)
                        fss.RemoveAt(i);

                    break;
                }
            }

            // Removing a run's first frame can change its Items time, so the runs are re-sorted by
            // that time to keep the order that Add and navigation rely on.
            fss.Sort((storage1, storage2) =>
            {
                var dt = storage1.Items.Container.FileHeader.Name.Time;
                return dt.CompareTo(storage2.Items.Container.FileHeader.Name.Time);
            });
        }

        /// <summary>
        /// Both Items and Parent throw on an empty group, since First() and Last() need at least
        /// one run.
        /// </summary>
        public ArchivePointer Items => _filesStorages.First().Items;

        public ArchivePointer Parent => _filesStorages.Last().Parent;

        #region from IItemCollection

        public int FrameCount => _filesStorages.Sum(pair => pair.FrameCount);

        /// <summary>
        /// Frames come run by run in list order, while BackwardFrames walks the runs from last to
        /// first.
        /// </summary>
        public IEnumerable<ArchivePointer> ForwardFrames
        {
            get
            {
                return _filesStorages.SelectMany(filesStorage => filesStorage.ForwardFrames);
            }
        }
        
        public IEnumerable<ArchivePointer> BackwardFrames
        {
            get
            {
                for (var i = _filesStorages.Count - 1; i >= 0; i--)
                {
                    foreach (var a in _filesStorages[i].BackwardFrames)
                    {
                        yield return a;
                    }
                }
            }
        }

        public long ByteOffset() => _fileSize;

        /// <summary>
        /// An unmapped pointer falls back to a linear search for the first later-beginning frame in
        /// forward order. A mapped pointer asks its own run first. At the end of that run, the
        /// inner foreach returns the first frame of the next run that has any.
        /// </summary>
        public ArchivePointer GetNextFrame(ArchivePointer fs)
        {
            if (!_fileToStorageId.TryGetValue(fs.Address, out var storageGuid))
            {
                return ForwardFrames
                    .FirstOrDefault(sortedFile =>
                        sortedFile.Container.FileHeader.Name.Time >
                        fs.Container.FileHeader.Name.Time);
            }

            var storageId = _filesStorages.FindIndex(storage => storage.Id().Equals(storageGuid));
            if (storageId >= 0)
            {
                var fn = _filesStorages[storageId].GetNextFrame(fs);
                if (fn != null)
                    return fn;

                for (var i = storageId + 1; i < _filesStorages.Count; i++)
                {
                    foreach (var pointer in _filesStorages[i].ForwardFrames)
                    {
                        return pointer;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetNextFrame, taking the first BackwardFrames entry of an earlier run when the
        /// pointer's own run has nothing before it.
        /// </summary>
        public ArchivePointer GetPreviousFrame(ArchivePointer fs)
        {
            if (!_fileToStorageId.TryGetValue(fs.Address, out var storageGuid))
            {
                return BackwardFrames
                    .FirstOrDefault(sortedFile =>
                        sortedFile.Container.FileHeader.Name.Time < fs.Container.FileHeader.Name.Time);
            }

            var storageId = _filesStorages.FindIndex(storage => storage.Id().Equals(storageGuid));
            if (storageId >= 0)
            {
                var fn = _filesStorages[storageId].GetPreviousFrame(fs);
                if (fn != null)
                    return fn;

                for (var i = storageId - 1; i >= 0; i--)
                {
                    foreach (var pointer in _filesStorages[i].BackwardFrames)
                    {
                        return pointer;
                    }
                }
            }

            return null;
        }

        public bool Contains(ArchivePointer a)
        {
            return _filesStorages.Any(filesStorage => filesStorage.Contains(a));
        }

        #endregion

        /// <summary>
        /// Only the size total changes; the pointer argument is not used.
        /// </summary>
        public void SetFrameOffset(ArchivePointer a, long b)
        {
            _fileSize += b;
        }

        public bool TryGetFrameTime(Guid a, out DateTime b)
        {
            // With no runs, b stays DateTime.MaxValue. Otherwise each run's call rewrites b, and
            // the first run that knows the Guid decides the result.
            b = DateTime.MaxValue;
            foreach (var filesStorage in _filesStorages)
            {
                if (filesStorage.TryGetFrameTime(a, out b))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
