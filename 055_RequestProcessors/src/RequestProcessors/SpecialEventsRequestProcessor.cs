/*
 * Searches the archive for special events for a client, keeping only the requested channels the
 * caller may view. _Initialize rebuilds the search options with the filtered channel selection,
 * runs ArchiveManager.FindSpecialEvents and enqueues one result together with the archive's
 * earliest time. _WorkDone becomes true once the queue drains, which includes the case where
 * nothing was enqueued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
	internal class SpecialEventsRequestProcessor : StreamedRequestProcessor<SpecialEventsRequest, FindSpecialEventsResult>
	{
		private readonly IAuthorizator _authorizator;

		private DataQueue<FindSpecialEventsResult> _queue;

		public SpecialEventsRequestProcessor(IAuthorizator authorizator)
		{
			_authorizator = authorizator;
			_queue = new DataQueue<FindSpecialEventsResult>(32, false, false);
			queueReader = _queue;
		}

		public override string ToString()
		{
			return "SpecialEventsRequestProcessor";
		}

		protected override void _Initialize(SpecialEventsRequest request)
		{
			try
			{
				ArchiveManager archiveManager = ServerCoreAccessor.GetArchiveService();
				FindSpecialEventsOptions options = request.Options;
				List<Guid> list = null;
				// The super user keeps every selected channel, while anyone else keeps only the
				// channels that IsGrantedArchiveForUser allows. With no selection, list stays
				// null.
				if (options.SelectedChannels != null)
				{
					list = new List<Guid>();
					list.AddRange(
						from chId in
							(!_authorizator.AuthenticateSuperUser(request.AuthInfo)
								? options.SelectedChannels.Items.Where(chId => _authorizator.IsGrantedArchiveForUser(request.AuthInfo, chId))
								: options.SelectedChannels.Items)
						select chId);
				}
				// A non-super user whose filtered selection is missing or empty gets no result at
				// all. For example, selecting two channels with no archive rights on either ends
				// the request with nothing sent.
				if ((list == null || list.Count == 0) && !_authorizator.AuthenticateSuperUser(request.AuthInfo))
				{
					return;
				}
				// Every option except the channel selection is copied unchanged from the request.
				FindSpecialEventsOptions searchOptions = new FindSpecialEventsOptions(Logging.CollectionExtensions.ToSelectionOrNull(list), options.SelectedEventTypeId,
					options.SelectedCategories, options.StartTime, options.FinishTime, options.IsSearchFromBegin, options.Offset,
					options.Limit, options.Comment, options.ArchiveType,
					options.QueryOptions, options.NeedOptionalFields, options.SelectedEventTypeIds);
				List<IArchiveEvent> list2;
				// A result is sent only when the search reports a positive count and returns a
				// non-null list.
				if (archiveManager.FindSpecialEvents(searchOptions, out list2) > 0 && list2 != null)
				{
					DateTime? startedFromTime = archiveManager.GetArchiveCollection().GetMinTimeArchive();
					_queue.Enqueue(new FindSpecialEventsResult(startedFromTime, list2.ToArray()));
				}
			}
			catch (Exception ex)
			{
				LoggerFactory.LogError(ex);
			}
		}

		protected override void _PrepareDataForSending(SpecialEventsRequest request)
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
	}

}
