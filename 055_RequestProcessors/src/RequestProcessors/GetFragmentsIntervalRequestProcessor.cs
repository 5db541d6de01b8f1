/*
 * Returns the archive fragments of a channel within a time range as one array. _Initialize runs
 * the search synchronously and queues the result once. _WorkDone turns true as soon as that array
 * has left the queue, or at once if the search returned null. Validation is delegated to the
 * request context.
 */
using System;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class GetFragmentsIntervalRequestProcessor : StreamedRequestProcessor<GetFragmentsIntervalRequest, VideoFragment[]>
    {
        private readonly RequestContext2 _server;

        private DataQueue<VideoFragment[]> _queue;

        public override string ToString()
        {
            return $"GetFragmentsIntervalRequestProcessor";
        }

        public GetFragmentsIntervalRequestProcessor(RequestContext2 server)
        {
            _server = server;
            // Capacity 8 is more than needed, since only one array is ever queued.
            _queue = new DataQueue<VideoFragment[]>(8);
            queueReader = _queue;
            MaxSentObjects = 2;
        }

        protected override void _Initialize(GetFragmentsIntervalRequest request)
        {
            var frags = ArchiveFragmentReader.FindArchiveFragments(request.ChannelId, request.FromTime, request.ToTime, request.MaxObjectsNum, request.ArchiveType);
            if (frags != null)
                _queue.Enqueue(frags);
        }

        protected override void _PrepareDataForSending(GetFragmentsIntervalRequest request)
        {

        }

        protected override bool _WorkDone
        {
            get
            {
                // With nothing queued, for example after a null search result, this is true
                // immediately.
                return _queue.Count <= 0;
            }
        }

        protected override void _Release()
        {
            // Only the field is cleared here, so _WorkDone must not be read after release.
            _queue = null;
        }

        protected override Exception _ValidateRequestSafe(GetFragmentsIntervalRequest request)
        {
            return _server.ValidateRequst(request, ClientData);
        }
    }
}
