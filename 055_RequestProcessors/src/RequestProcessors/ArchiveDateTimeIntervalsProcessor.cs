/*
 * Answers a request for the archive date-time intervals of a set of channels. _Initialize opens
 * one event reader per channel from the archive service, collects each reader's video intervals
 * between the request's from and to times into one list, and enqueues that list once. The same
 * queue is handed to the base class as its queueReader. _WorkDone turns true once the queue is
 * empty, and the preparation and release steps do nothing.
 */
using System.Collections.Generic;
using ServerCore;

namespace RequestProcessors
{

    [Gardalor.ClientServer.RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class ArchiveDateTimeIntervalsProcessor : Gardalor.ClientServer.StreamedRequestProcessor<Gardalor.ClientServer.ArchiveDateTimeIntervalsRequest, List<Gardalor.Archiving.ArchiveDateTimeInterval>>
    {
        public ArchiveDateTimeIntervalsProcessor()
        {
            // The capacity argument is 100, though each _Initialize call enqueues at most one
            // list.
            this.intervalsQueue = new CommonTools.DataQueue.DataQueue<List<Gardalor.Archiving.ArchiveDateTimeInterval>>(100);


            this.MaxSentObjects = 2;
            this.queueReader = intervalsQueue;
        }
        public override string ToString()
        {
            return "ArchiveDateTimeIntervalRequestProcessor";
        }
        protected override void _Initialize(Gardalor.ClientServer.ArchiveDateTimeIntervalsRequest c)
        {
            var archReader = ServerCoreAccessor.GetArchiveService();
            
            // With no archive service nothing is enqueued, so _WorkDone is true at once.
            if (archReader == null) // protection against special situations
            {
                LoggerFactory.LogError("An ArchiveReader == NULL error in a request to receive the days for which there is an archive.");
                return;
            }
            // calculate
            
            List<Gardalor.Archiving.ArchiveDateTimeInterval> result = new List<Gardalor.Archiving.ArchiveDateTimeInterval>();
            foreach(var guid in c.ChannelIds)
            {
                var archType = new ArchiveCommon.ArchiveKey(c.ArchiveType, Gardalor.NewArchive.MediaTypes.Video, guid);
                // Each reader is disposed before the next channel's reader is opened.
                using(var rdr = archReader.GetEventReader(archType))
                {
                    var intervals = rdr.GetDateTimeIntervals(c.FromTime, c.ToTime);
                    // Intervals are appended in channel order, without merging or sorting.
                    result.AddRange(intervals);
                }
            }
            
            // An empty channel list still enqueues one empty list.
            this.intervalsQueue.Enqueue(result);
        }

        protected override void _PrepareDataForSending(Gardalor.ClientServer.ArchiveDateTimeIntervalsRequest c)
        {
            
        }


        protected override bool _WorkDone
        {
            get
            {
                return this.intervalsQueue.Count <= 0;
            }
        }

        protected override void _Release()
        {
            
        }


        private readonly CommonTools.DataQueue.DataQueue<List<Gardalor.Archiving.ArchiveDateTimeInterval>> intervalsQueue;
    }
}
