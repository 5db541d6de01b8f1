/*
 * Returns the video fragments around a query time for one channel and archive type, sent as a
 * single array. Authorization goes through RequestContext2.CheckAuthorization. _Initialize then
 * runs FindFragments, which reads record fragments from the archive event reader and may prepend a
 * synthetic cache fragment. It next runs ExpandFragmentsForSlowArchive, which may replace the
 * whole list for Bf06Hlsv1 archives. _WorkDone turns true once the enqueued array is consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using RequestProcessors;
using ServerCore;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;


namespace RequestProcessors
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
	public class GetFragmentsRequestProcessor : StreamedRequestProcessor<GetFragmentsRudeRequest, VideoFragment[]>
	{
		private readonly RequestContext2 _requestContext;

		private DataQueue<VideoFragment[]> _queue;

		public override string ToString()
		{
			return "GetFragmentsRudeRequestProcessor";
		}

		public GetFragmentsRequestProcessor(RequestContext2 requestContext)
		{
			_requestContext = requestContext;
			_queue = new DataQueue<VideoFragment[]>(8, false, false);
			queueReader = _queue;
			base.MaxSentObjects = 2;
		}

		protected override void _Initialize(GetFragmentsRudeRequest request)
		{
			try
			{
                List<VideoFragment> list = FindFragments(request);
                ExpandFragmentsForSlowArchive(list, request);
				_queue.Enqueue(list.ToArray());
			}
			catch (Exception ex)
			{
				LoggerFactory.LogError(ex);
				// Unlike the other processors here, the exception is rethrown after logging; it is
				// not swallowed.
				throw;
			}
		}

		protected override void _PrepareDataForSending(GetFragmentsRudeRequest request)
		{
		}

		protected override bool _WorkDone
		{
			get{ return _queue.Count <= 0; }
		}

		protected override void _Release()
		{
			_queue = null;
		}

        protected override Exception _ValidateRequestSafe(GetFragmentsRudeRequest request)
        {
            return _requestContext.CheckAuthorization(request, base.ClientData);//CheckAuthorization - проверка авторизации.
        }

        private List<VideoFragment> FindFragments(GetFragmentsRudeRequest request)
        {
            Guid id = request.ChannelId;
            ArchiveManager archiveManager = ServerCoreAccessor.GetArchiveService();
            List<VideoFragment> list = new List<VideoFragment>();
            List<RecordFragment> list2 = new List<RecordFragment>();


            using (ArchiveCommon.ILayerSource<ArchiveCommon.ArchiveKey> reader =
                archiveManager.GetEventReader(new ArchiveCommon.ArchiveKey(request.ArchiveType, request.MediaType, request.ChannelId)))
           {
                // A null reader returns an empty list at once, so no cache fragment is added
                // either. The using block disposes the reader before any fragments are converted.
                if (reader == null)
                {
                    return list;
                }
                list2.AddRange(reader.FindFragmentsAt(request.QueryTimeUtc));
            }
            // isFromBegin stays true unless the first found fragment starts more than 0.95 days
            // before the query time. For example, with a query at 12:00 and a fragment from 06:00
            // the previous day, the gap is 1.25 days, so no cache fragment is added.
            var isFromBegin = true;
            if (list2.Count > 0)
            {
                if ((request.QueryTimeUtc - list2[0].FromTimeUtc).TotalDays > 0.95)
                    isFromBegin = false;
            }

            // A synthetic cache fragment is prepended only for FramesJpegMp4V1 archives with the
            // cache enabled. It gets a fresh Guid as its first argument, whereas archive fragments
            // get the channel id.
            if (isFromBegin && archiveManager.IsCacheEnabled() && request.ArchiveType ==
                ArchiveTypes.FramesJpegMp4V1)
            {
                // At or after the cache start, the fragment runs from one day before the cache
                // start up to the cache start. Before it, the fragment runs from one day before
                // the query time up to the cache start; for example, a query at 08:00 with the
                // cache starting at 10:00 gives 08:00 the previous day to 10:00.
                if (request.QueryTimeUtc >=
                    archiveManager.GetCacheIntervalStart())
                {
                    var cachedFragment = new VideoFragment(Guid.NewGuid(),
                        new FrameLink(id,
                            archiveManager.GetCacheIntervalStart()
                                .AddDays(-1), null),
                        new FrameLink(id,
                            archiveManager.GetCacheIntervalStart(),
                            null));

                    list.Add(cachedFragment);
                }
                else
                {
                    var cachedFragment = new VideoFragment(Guid.NewGuid(),
                        new FrameLink(id,
                            request.QueryTimeUtc
                                .AddDays(-1), null),
                        new FrameLink(id,
                            archiveManager.GetCacheIntervalStart(),
                            null));

                    list.Add(cachedFragment);
                }
            }

            // Archive fragments follow any cache fragment in the reader's order, and each one maps
            // its From/To times into begin and end FrameLinks with null as the third argument.
            list.AddRange(from recordFragment in list2
                select new VideoFragment(request.ChannelId,
                    new FrameLink(id,
                        recordFragment.FromTimeUtc, null),
                    new FrameLink(id,
                        recordFragment.ToTimeUtc, null)));

            return list;
        }

        /// <summary>
        /// Если запрошены плохо доступные архивы, то для них поведение отличается от Hdd - иногда они быстрее. 
        /// Для доставки полумертвых архивов полезнее доставлять больше фрагментов сразу.
        /// </summary>
        private void ExpandFragmentsForSlowArchive(List<VideoFragment> fragments , GetFragmentsRudeRequest request)
        {
            // Only Bf06Hlsv1 requests with at least one fragment are expanded; all other requests
            // keep the list from FindFragments.
            if ((request.ArchiveType != ArchiveTypes.Bf06Hlsv1) || (fragments.Any() == false))
                return;

            var start = fragments.First().begLink.Timestmp;
            var end = fragments.Last().endLink.Timestmp;
            // The bounds are swapped if the first fragment starts after the last one ends, so the
            // range passed on is always ascending.
            if (start > end)
            {
                var tmp = start;
                start = end;
                end = tmp;
            }

            var archiveFragments = ArchiveFragmentReader.FindArchiveFragments(request.ChannelId, start, end, 100000, request.ArchiveType);
            // If the wider search finds nothing, the original fragments stay. Otherwise they are
            // replaced in place, which is why the caller's list is changed rather than a new one
            // being returned.
            if (archiveFragments.Any() == false)
                return;
            
            fragments.Clear();
            fragments.AddRange(archiveFragments);
        }

	}

}
