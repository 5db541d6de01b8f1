/*
 * Tracks in days how much time a sequence of archive files covers. That is each file's span from
 * its Name time to its Category time, plus the gaps between neighbours that stay under a limit. A
 * running total covers every file except the last, and the last file's span is added on each read,
 * so adding or removing a file only touches its neighbours. The static helpers for span, gap and
 * tail are also called from StorageGroup.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ArchiveStorage
{
    internal class DeepnessCalculator
    {
        //days of consumption, where we not going to count gap
        private readonly double _maxGap;
        /// <summary>
        /// Only read here: AddFile and RemoveFile use its order to find a file's neighbours.
        /// </summary>
        private readonly ReadOnlyCollection<IntPtr> _fileHandles;
        /// <summary>
        /// Sum of own span plus gap-to-next for every file except the last one in _fileHandles.
        /// </summary>
        private double _totalInternalGapSize;

        public DeepnessCalculator(ReadOnlyCollection<IntPtr> fileHandles, double maxGap)
        {
            this._fileHandles = fileHandles;
            _totalInternalGapSize = 0;
            _maxGap = maxGap;
        }

        /// <summary>
        /// With no handles only the running total is returned.
        /// </summary>
        public double GetDeepness()
        {
            var num = _totalInternalGapSize;

            if (_fileHandles.Count > 0)
            {
                var lastFile = (IFileContainer)EntryRecord.Read(_fileHandles.Last());

                num += GetFileDeepnessInDays(lastFile);
            }

            return num;
        }

        /// <summary>
        /// Last() is taken as the new file's predecessor, so this must run before the new handle is
        /// appended; the old last file's span and its gap to the new file then enter the total.
        /// </summary>
        public void AddFile(ArchivePointer fileName)
        {
            if (_fileHandles.Count > 0)
            {
                var lastFile = (IFileContainer)EntryRecord.Read(_fileHandles.Last());

                _totalInternalGapSize += GetFileDeepnessInDays(lastFile);

                var gap = GetGapInDays(lastFile, fileName.Container, _maxGap);

                _totalInternalGapSize += gap;
            }
        }

        /// <summary>
        /// Must run while the handle is still listed, since IndexOf locates the neighbours; a lone
        /// file has no neighbour, so removing it changes nothing here.
        /// </summary>
        public void RemoveFile(ArchivePointer fileName)
        {
            var file = fileName.Container;

            var fileId = _fileHandles.IndexOf(fileName.Address);
            if (fileId == -1)
                return;

            if (_fileHandles.Count == 1)
            {
                return;
            }

            if (fileId == 0)
            {
                _totalInternalGapSize -= GetFileDeepnessInDays(file);

                _totalInternalGapSize -= GetGapInDays(file,
                    (IFileContainer)EntryRecord.Read(_fileHandles[fileId + 1]), _maxGap);
            }
            else if (fileId == _fileHandles.Count - 1)
            {
                // The last file's span was never in the total, but the previous file becomes last
                // and is counted on read, so its span and its gap to the removed file come out.
                var previousFile = (IFileContainer)EntryRecord.Read(_fileHandles[fileId - 1]);

                _totalInternalGapSize -= GetFileDeepnessInDays(previousFile);
                _totalInternalGapSize -= GetGapInDays(previousFile, file, _maxGap);
            }
            else
            {
                var previousFile = (IFileContainer)EntryRecord.Read(_fileHandles[fileId - 1]);
                var nextFile = (IFileContainer)EntryRecord.Read(_fileHandles[fileId + 1]);

                // A middle file loses its span and both adjacent gaps, and the neighbours are
                // bridged by one gap that is again dropped if it reaches _maxGap.
                _totalInternalGapSize -= GetFileDeepnessInDays(file);
                _totalInternalGapSize -= GetGapInDays(previousFile, file, _maxGap);
                _totalInternalGapSize -= GetGapInDays(file, nextFile, _maxGap);
                _totalInternalGapSize +=
                    GetGapInDays(previousFile, nextFile, _maxGap);
            }
        }

        /// <summary>
        /// Begin 10:00 on day 1 and end 06:00 on day 3 give 1.83 days; an end before the begin, or
        /// the caught exception, counts as 0.
        /// </summary>
        private static double GetFileDeepnessInDays(IFileContainer a)
        {
            try
            {
                var dtEndTime = a.FileHeader.Category.Time;
                double numer = dtEndTime.Subtract(a.FileHeader.Name.Time).TotalDays;
                return Math.Max(0, numer);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                ArchiveLogs.ErrorLog.Write(exception, "Error in datetime.subtract ()");
                return 0;
            }
        }

        /// <summary>
        /// Measured from dr1's end to dr2's begin and clamped at 0. A gap at or above maxGap is
        /// counted as 0 rather than capped, so with maxGap 1 a 0.5-day gap adds 0.5 and a 2-day gap
        /// adds nothing.
        /// </summary>
        public static double GetGapInDays(IFileContainer dr1,
            IFileContainer dr2,
            double maxGap)
        {
            try
            {
                var dt2BeginTime = dr2.FileHeader.Name.Time;
                var numer = dt2BeginTime.Subtract(dr1.FileHeader.Category.Time).TotalDays;
                numer = Math.Max(0, numer);
                if (numer >= maxGap)
                    numer = 0;

                return numer;
            }
            catch (ArgumentOutOfRangeException exception)
            {
                ArchiveLogs.ErrorLog.Write(exception, "Error in datetime.subtract ()");
                return 0;
            }
        }

        /// <summary>
        /// Same rule as GetGapInDays, measured from a's end time to dtNow.
        /// </summary>
        public static double GetTailDeepness(IFileContainer a, DateTime dtNow,
            double maxGap)
        {
            try
            {
                var numer = dtNow.Subtract(a.FileHeader.Category.Time).TotalDays;
                numer = Math.Max(0, numer);
                if (numer >= maxGap)
                    numer = 0;

                return numer;
            }
            catch (ArgumentOutOfRangeException exception)
            {
                ArchiveLogs.ErrorLog.Write(exception, "Error in datetime.subtract ()");
                return 0;
            }
        }
    }
}
