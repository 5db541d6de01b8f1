/*
 * Implements the reader's file navigation over an IArchiveContext: start entries, next-file steps,
 * copies, day fragments and intervals come from its repository, and sessions from OpenSession.
 * FindFrame by time starts at the repository's entry for that time and moves file by file until
 * one opens a session.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
    class ProviderMediaReader : MediaReaderBase
    {
        private readonly IArchiveContext storage;

        /// <summary>
        /// The base gets the context's handle table, so FindFragments can read block ranges without
        /// opening sessions.
        /// </summary>
        public ProviderMediaReader(ArchiveKey init, IArchiveContext pStorage, bool isForCloud = false) :
            base(init, pStorage.HandleTable(), isForCloud)
        {
            storage = pStorage;
        }

        public override IArchiveSession FindFrame(DateTime requestTime, SearchTypes searchType)
        {
            ArchivePointer pointer = GetStartEntry(requestTime, searchType);
            int startTicks = Environment.TickCount;
            int cycleCounter = 0;
            // Runs while under 60000 ms have passed or fewer than three files have been tried, so
            // at least three pointers are attempted however long each takes.
            while (Environment.TickCount - startTicks < 60000 || cycleCounter < 3)
            {
                cycleCounter++;
                if (pointer == null)
                {
                    return null;
                }

                IArchiveSession foundRecord = FindFrame(pointer);
                if (foundRecord != null)
                {
                    return foundRecord;
                }
                // A file that gives no session is skipped by stepping to the next file.
                pointer = Resolve(pointer);
            }
            return null;
        }

        public override IArchiveSession FindNext(ArchivePointer pointer)
        {
            // TryNextFile gives the following file; null means there is none and no session is
            // opened.
            ArchivePointer nextLocal = Resolve(pointer);
            if (nextLocal == null)
            {
                return null;
            }
            return FindFrame(nextLocal);
        }

        public override IArchiveSession FindPrevious(ArchivePointer pointer)
        {
            // Normalize returns the repository's Copy of the pointer and the session is opened on
            // that copy; null from Copy gives null.
            ArchivePointer previousLocal = Normalize(pointer);
            if (previousLocal == null)
            {
                return null;
            }
            return FindFrame(previousLocal);
        }

        protected override ArchivePointer GetStartEntry(DateTime requestTime, SearchTypes searchType)
        {
            // GetClient throws after Dispose, so this and the other key-based calls below fail on
            // a disposed reader.
            return storage.Repository().FindOrCreate(GetClient(), requestTime, searchType);
        }

        public override ArchivePointer Resolve(ArchivePointer pointer)
        {
            return storage.Repository().TryNextFile(pointer);
        }

        public override ArchivePointer Normalize(ArchivePointer pointer)
        {
            return storage.Repository().Copy(pointer);
        }

        public override IArchiveSession FindFrame(ArchivePointer pointer)
        {
            return storage.OpenSession(pointer);
        }

        public override List<RecordFragment> GetDayFragments(DateTime day)
        {
            return storage.Repository().GetRecordFragments(GetClient(), day);
        }

        public override List<ArchiveDateTimeInterval> GetDateIntervals(DateTime from, DateTime till)
        {
            return storage.Repository().GetIntervals(GetClient(), from, till);
        }
    }
}
