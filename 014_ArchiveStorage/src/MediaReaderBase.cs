/*
 * Serves one archive key's recorded media: it opens continuous reader streams, lists recorded
 * fragments over a time range, and exposes day fragments and date intervals. Subclasses supply the
 * file-level navigation: start entry, next file and session opening. BeginRead creates a
 * MediaContinuousReader that calls back into this object for frame search and item transform, and
 * keeps the reader in a list until its Disposing event reaches OnReadCompleted. FindFragments
 * walks the chain of files forward from a start time and clips their block ranges into fragments.
 * BeginRead, FindFragments, OnReadCompleted and Dispose share the list and the disposed flag under
 * syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Gardalor.Archiving;
using Gardalor.NewArchive;
using ArchiveCommon;

namespace ArchiveStorage
{
    abstract class MediaReaderBase : ILayerSource<ArchiveKey>, IDisposable, IFrameSearcher, IItemTransform
    {
        /// <summary>
        /// Streams handed out by BeginRead and not yet disposed; only touched under syncRoot, and
        /// set to null once Dispose has emptied it.
        /// </summary>
        private List<ArchiveStream> listOfDrainers = new List<ArchiveStream>();
        
        private readonly ArchiveKey key;
        protected readonly object syncRoot = new object();
        /// <summary>
        /// Used by FindFragments to get a file's block ranges without opening a session.
        /// </summary>
        private readonly IHandleTable handleTable;
        private readonly bool isForCloud;
        protected bool disposed;


        protected MediaReaderBase(ArchiveKey pInit, IHandleTable pHandleTable, bool isForCloud)
        {
            key = pInit;
            this.isForCloud = isForCloud;
            handleTable = pHandleTable;
        }


        /// <summary>
        /// CreateReader goes through BeginRead and GetSource through GetClient, so both throw after
        /// Dispose.
        /// </summary>
        ArchiveKey ILayerSource<ArchiveKey>.GetSource() => GetClient();

        ArchiveStream ILayerSource<ArchiveKey>.CreateReader(DateTime time, SearchTypes searchType) => BeginRead(time, searchType);

        // The segments recorded about the day of the moment (CamerasArchive.FindFragmentsAt; the files cache's rough fragments).
        List<RecordFragment> ILayerSource<ArchiveKey>.FindFragmentsAt(DateTime at) => GetDayFragments(at);

        List<ArchiveDateTimeInterval> ILayerSource<ArchiveKey>.GetDateTimeIntervals(DateTime from, DateTime to) => GetDateIntervals(from, to);

        public ArchiveKey GetClient()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("MediaReaderBase");
            }
            return key;
        }

        /// <summary>
        /// Gives the first file pointer for a time and direction; FindFragments starts its walk
        /// from it with Forward.
        /// </summary>
        protected abstract ArchivePointer GetStartEntry(DateTime requestTime, SearchTypes searchType);

        public abstract IArchiveSession FindFrame(DateTime requestTime, SearchTypes searchType);
        public abstract IArchiveSession FindNext(ArchivePointer pointer);
        public abstract IArchiveSession FindPrevious(ArchivePointer pointer);
        public abstract ArchivePointer Resolve(ArchivePointer pointer);
        public abstract ArchivePointer Normalize(ArchivePointer pointer);
        public abstract IArchiveSession FindFrame(ArchivePointer pointer);
        public abstract List<RecordFragment> GetDayFragments(DateTime day);
        public abstract List<ArchiveDateTimeInterval> GetDateIntervals(DateTime from, DateTime till);
        
        public ArchiveStream BeginRead(DateTime startFrom, SearchTypes searchType)
        {
            lock (syncRoot)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException("MediaReaderBase");
                }

                
                ISyncController sw =
                    new ExecutionTimeLogger(ArchiveLogs.DebugLog, isForCloud);

                sw.Start("Beginning of reading oscitalization");
               
                IFrameSearcher thisAsInterface = this;
                IItemTransform thisAsTransform = this;
                MediaContinuousReader drainer = new MediaContinuousReader(startFrom,searchType,thisAsInterface,thisAsTransform);
               
                // When the stream disposes itself, OnReadCompleted drops it from the list; without
                // this, Dispose would keep finding it.
                drainer.Disposing += OnReadCompleted;

                listOfDrainers.Add(drainer);
               
                sw.Stop("End of read initialization.");
                return drainer;
            }
        }
        
        public List<RecordFragment> FindFragments(DateTime from, DateTime till)
        {
            lock (syncRoot)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException("MediaReaderBase");
                }

                FragmentTypes fragmentType = FragmentTypeConverter.ToFragmentType(GetClient());
                ISyncController sw =
                    new ExecutionTimeLogger(ArchiveLogs.DebugLog, isForCloud);
                sw.Start(
                    $"Start reading fragments from {from}, to {till} - UTC time");
    
                List<RecordFragment> result = new List<RecordFragment>();
            
                ArchivePointer pointer = GetStartEntry(from,SearchTypes.Forward);
                // File ids already visited; meeting one again means Resolve led back to an earlier
                // file, so the walk stops instead of looping.
                HashSet<Guid> fileIDHashSet = new HashSet<Guid>();
            
                bool exitByCycle = false;
                bool exitByTimeout = false;
                int step = 0;

                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                // The walk ends on a null pointer, 100000 fragments, a file whose name time is
                // past till, 60 seconds elapsed or a repeated file id; the last two are recorded
                // for the closing log line.
                while (pointer!=null && result.Count < 100000 )
                {
                    step++;
                    DateTime recordCreationDateTime = pointer.Container.FileHeader.Name.Time;
                    if (recordCreationDateTime > till)
                    {
                        break;
                    }

                    if (stopwatch.ElapsedMilliseconds > 60000)
                    {
                        exitByTimeout = true;
                        break;
                    }
                
                    Guid fileID = pointer.Container.FileInitializer.FileId;

                    if (fileIDHashSet.Contains(fileID))
                    {
                        exitByCycle = true;
                        break;
                    }

                    fileIDHashSet.Add(fileID);

                    // Block ranges come from the handle table when it knows the address; otherwise
                    // a session is opened on the pointer just to read them and disposed at once,
                    // and a null session leaves the empty array.
                    ArchiveDirectory directory = handleTable.Resolve(pointer.Address);
                    DateRange[] cache = new DateRange[0];
                    if (directory == null)
                    {
                        using (IArchiveSession session = FindFrame(pointer))
                        {
                            if (session != null)
                            {
                                cache = session.Handle().Blocks;
                            }
                        }
                    }
                    else
                    {
                        cache = directory.Blocks;
                    }

                    foreach (DateRange range in cache)
                    {
                        if (range.End < from || range.Start > till)
                        {
                            continue;
                        }

                        // Each overlapping range is clipped to the request: with from 10:00, till
                        // 11:00 and a range 09:50–10:20, the fragment is 10:00–10:20.
                        DateTime edgeFrom = from > range.Start ? from : range.Start;
                        DateTime edgeTill = till < range.End ? till : range.End;
                        RecordFragment currentFragment = new RecordFragment(edgeFrom, edgeTill,fragmentType);
                        // Added through FragmentMerger rather than directly, which is why the
                        // count is checked after each call.
                        FragmentMerger.AddFragment(result, currentFragment, 3d);
                    
                        // This break leaves only the foreach; the while condition then ends the
                        // walk.
                        if (result.Count == 100000)
                        {
                            break; // Ограничение на кол-во фрагментов не дает грузить собвой
                        }
                    }

                    // Moves to the following file in the chain; null ends the loop.
                    pointer = Resolve(pointer);
                }
            
                sw.Stop(String.Format("Finish reading fragments from {0}, to {1}, looked files={2}; finished by timeOut={3}; finished by Cycle={4})", from, till, step, exitByTimeout,exitByCycle));
                return result;
            }
        }

        /// <summary>
        /// Reached through each stream's Disposing event; it throws once this reader is disposed.
        /// </summary>
        public void OnReadCompleted(ArchiveStream drainer)
        {
            lock (syncRoot)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException("MediaReaderBase");
                }

                listOfDrainers.Remove(drainer);
            }
        }
        
        public virtual void Dispose()
        {
            lock (syncRoot)
            {
                if (disposed)
                {
                    return;
                }
                try
                {
                    // Each stream's Dispose is expected to remove that stream from the list
                    // through OnReadCompleted, which shrinks the list. The lock is released while
                    // each stream is disposed, so the stream's own lock is never taken under it.
                    while (listOfDrainers.Count > 0)
                    {
                        // disposed stays false until after this loop, so OnReadCompleted, reached
                        // from drainer.Dispose, still removes the stream instead of throwing.
                        ArchiveStream drainer = listOfDrainers[listOfDrainers.Count - 1];
                        if (drainer != null)
                        {
                            Monitor.Exit(syncRoot);
                            try
                            {
                                drainer.Dispose();
                            }
                            finally
                            {
                                Monitor.Enter(syncRoot);
                            }
                        }
                    }

                    listOfDrainers = null;
                } catch (Exception ex)
                {
                    // The exception is logged and disposed is still set below, so a later Dispose
                    // returns at once.
                    ArchiveLogs.ErrorLog.Error(ex, "MEDIAREADERBASE.DISPOSE error.");
                }
                disposed = true;
            }
        }
    }
}
