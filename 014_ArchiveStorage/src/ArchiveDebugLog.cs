/*
 * Writes diagnostic lines about archive files and frame sequences to the logger named
 * "ArchiveErase", but only when the debug flag for deleting files is on. LogFileState and LogItem
 * each describe a single file or sequence. LogItems and LogDeepnessExceeded build one multi-line
 * report per call, picking for each sequence the first usable file in forward order and printing
 * its times and the sequence's Frames() X and Y values. The ArchiveChecks calls they make log each
 * rejected file at once, so those lines come out before the report that follows them.
 */
namespace ArchiveStorage
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Gardalor;

    internal static class ArchiveDebugLog
    {
        #region Static Fields

        public static readonly ArchiveKeys.ActivityLogger ArchiveLogger;
        private static readonly bool EnableDebugDeleting;

        #endregion

        #region static constructors

        /// <summary>
        /// Logger and flag are read once, when the class is first used, so a later change to the
        /// debug setting has no effect here.
        /// </summary>
        static ArchiveDebugLog()
        {
            ArchiveLogger = ArchiveCommon.LogManager.GetLogger("ArchiveErase");
            EnableDebugDeleting = Gardalor.DebugParams.Instance.DebugLoggerParams.EnableLogArchiveDeletingFiles;
        }

        #endregion
        public static void LogFileState(ArchivePointer pointer, string message)
        {
            // Every method returns here first when the flag is off, so no record is read and no
            // string is built.
            if ( !EnableDebugDeleting )
            {
                return;
            }
            // One tab-separated line: the media id and file id in N format (32 hex digits, no
            // hyphens), the folder index, the header Name and Category times in general date
            // format, and the message.
            var text = $"SrcId:{pointer.Container.FileInitializer.Description.Media.Id:N}\t" + $"N:({pointer.Container.FileInitializer.Description.Index})\t" + $"FID {pointer.Container.FileInitializer.FileId:N}\t" + $"FFS [{pointer.Container.FileHeader.Name.Time:G}]\t" + $"FLS [{pointer.Container.FileHeader.Category.Time:G}]\t" + $"[{message}]";
            ArchiveLogger.Log(text);
        }
        public static void LogItem(IFrameSequence sequence, string message)
        {
            if ( !EnableDebugDeleting )
            {
                return;
            }
            // The bracketed triple is folder index, archive type and media type, with the two
            // enums cast to their integer values.
            var number = sequence.Folder().Index;
            var sourceType = (int)sequence.Folder().Media.ArchiveType;
            var streamType = (int)sequence.Folder().Media.MediaType;
            ArchiveLogger.Log($"N: ({number}/{sourceType}/{streamType}) " + $"ID: ({sequence.Folder().Media.Id:N}) " + $"[{message}]");
        }

        public static void LogItems(List<IFrameSequence> sequences, string title)
        {
            if ( !EnableDebugDeleting )
            {
                return;
            }
            var builder = new StringBuilder();
            builder.AppendLine(title);
            // One UTC timestamp is shared by every sequence in the report, so their elapsed-day
            // figures are comparable.
            var now = DateTime.UtcNow;
            foreach (IFrameSequence sequence in sequences)
            {
                // These defaults are printed when the sequence is empty or every frame is busy:
                // MaxValue times, an empty Guid and zero for the three figures.
                var count = 0;
                var bestDateFileId = Guid.Empty;
                var minFlsTime = DateTime.MaxValue;
                var minFfsTime = DateTime.MaxValue;
                double remainingTimeInDays = 0;
                double minRetentionPeriodForSegmentInDays = 0;
                double narrowingFactor = 0;
                var number = sequence.Folder().Index;
                var sourceType = (int)sequence.Folder().Media.ArchiveType;
                var streamType = (int)sequence.Folder().Media.MediaType;
                // The count and the frame walk are both read while holding the lock on
                // sequence.Owner(), so they reflect the same state as long as writers take that
                // lock too.
                lock ( sequence.Owner() )
                {
                    count = sequence.FrameCount;
                    if ( count > 0 )
                    {
                        // Stops at the first frame in forward order that is not busy; each busy
                        // frame skipped on the way is logged by IsFileBusy.
                        foreach (ArchivePointer pointer in sequence.ForwardFrames)
                        {
                            if ( ArchiveChecks.IsFileBusy(pointer) )
                            {
                                continue;
                            }
                            minFfsTime = pointer.Container.FileHeader.Name.Time;
                            minFlsTime = pointer.Container.FileHeader.Category.Time;
                            bestDateFileId = pointer.Container.FileInitializer.FileId;
                            // Days elapsed since the file's Category time; a Category time 36
                            // hours before now gives 1.5000.
                            remainingTimeInDays = (now - minFlsTime).TotalDays;
                            minRetentionPeriodForSegmentInDays = sequence.Frames().X;
                            narrowingFactor = sequence.Frames().Y;
                            break;
                        }
                    }
                }
                // The count is padded to five digits (7 prints as 00007) and the day figures get
                // four decimals.
                builder.AppendLine($"N: ({number}/{sourceType}/{streamType}/{count:D5}) MT({minFlsTime:G}) " + $"Deep: ({minRetentionPeriodForSegmentInDays:F4} {remainingTimeInDays:F4} {narrowingFactor:F4}) " + $"ID: ({sequence.Folder().Media.Id:N}) " + $"FFT: ([{minFfsTime:G} -- {minFlsTime:G}]) FFID {bestDateFileId:N} ");
            }
            ArchiveLogger.Log(builder.ToString());
        }
        public static void LogDeepnessExceeded(List<IArchiveStorage> storages, bool exceeded, List<IFrameSequence> segments, string text)
        {
            if ( !EnableDebugDeleting )
            {
                return;
            }
            var builder = new StringBuilder();
            // The exceeded flag is printed as the caller passed it and is not computed here.
            builder.AppendLine($"{text}, ExceedMinArhciveDeepness:({exceeded})");
            var now = DateTime.UtcNow;
            foreach (IFrameSequence segment in segments)
            {
                var count = 0;
                var bestDateFileId = Guid.Empty;
                var minFlsTime = DateTime.MaxValue;
                var minFfsTime = DateTime.MaxValue;
                double remainingTimeInDays = 0;
                double minRetentionPeriodForSegmentInDays = 0;
                double narrowingFactor = 0;
                var number = segment.Folder().Index;
                var sourceType = (int)segment.Folder().Media.ArchiveType;
                var streamType = (int)segment.Folder().Media.MediaType;
                lock ( segment.Owner() )
                {
                    count = segment.FrameCount;
                    if ( count > 0 )
                    {
                        foreach (ArchivePointer pointer in segment.ForwardFrames)
                        {
                            // Unlike LogItems, a frame must also sit on one of the given storage
                            // drives; frames failing either check are logged by ArchiveChecks and
                            // skipped.
                            if ( !ArchiveChecks.IsFileBusy(pointer)
                                && ArchiveChecks.HasStorageDrive(pointer, storages) )
                            {
                                minFfsTime = pointer.Container.FileHeader.Name.Time;
                                minFlsTime = pointer.Container.FileHeader.Category.Time;
                                bestDateFileId = pointer.Container.FileInitializer.FileId;
                                remainingTimeInDays = (now - minFlsTime).TotalDays;
                                minRetentionPeriodForSegmentInDays = segment.Frames().X;
                                narrowingFactor = segment.Frames().Y;
                                break;
                            }
                        }
                    }
                }
                // CUR > MIN compares the chosen file's elapsed days with Frames().X; with no
                // usable frame both are zero and it prints False.
                builder.AppendLine($"N: ({number}/{sourceType}/{streamType}/{count:D5}) MT({minFlsTime:G}) " + $"Deep: ({minRetentionPeriodForSegmentInDays:F4} {remainingTimeInDays:F4} {narrowingFactor:F4}) CUR > MIN ({remainingTimeInDays > minRetentionPeriodForSegmentInDays}) " + $"ID: ({segment.Folder().Media.Id:N}) " + $"FFT: ([{minFfsTime:G} -- {minFlsTime:G}]) FFID {bestDateFileId:N} ");
            }
            ArchiveLogger.Log(builder.ToString());
        }
    }
}
