/*
 * Searches the unified event log for a client, limited to configured channels that were both
 * selected and granted for archive access, plus the system event id when it is selected.
 * _Initialize builds a strict channel selection from that list, copies the other options from the
 * request, and enqueues one result with the archive's earliest time, but only when events are
 * found. Errors are logged and leave the queue empty, which makes _WorkDone true.
 */
using System;
using System.Collections.Generic;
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
	internal class UnifiedLogEventsRequestProcessor : StreamedRequestProcessor<UnifiedLogEventsRequest, FindUnifiedLogEventsResult>
    {
		private readonly IAuthorizator _authorizator;

		private readonly IChannelsConfigReader _channelsConfigReader;

		private DataQueue<FindUnifiedLogEventsResult> _queue;

		public override string ToString()
		{
			return "UnifiedLogEventsRequestProcessor";
		}

		public UnifiedLogEventsRequestProcessor(IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader)
		{
			_authorizator = authorizator;
			_channelsConfigReader = channelsConfigReader;
			_queue = new DataQueue<FindUnifiedLogEventsResult>(32, false, false);
			queueReader = _queue;
		}

		protected override void _Initialize(UnifiedLogEventsRequest request)
		{
			try
			{
				ArchiveManager archiveManager = ServerCoreAccessor.GetArchiveService();
				List<Guid> list = new List<Guid>();
				// Looping over the configured channels drops any selected ids that are not in the
				// configuration. Unlike SpecialEventsRequestProcessor there is no super-user
				// bypass, so every channel is checked with IsGrantedArchiveForUser.
				foreach (SecChannel secChannel in _channelsConfigReader.SecChannels)
				{
					Guid id = secChannel.Id;
					if (Logging.CollectionExtensions.ContainsItem(request.Options.SelectedChannels, id) && _authorizator.IsGrantedArchiveForUser(request.AuthInfo, id))
					{
						list.Add(id);
					}
				}
				// The system event id is added whenever it is selected, with no permission check.
				if (Logging.CollectionExtensions.ContainsItem(request.Options.SelectedChannels, CoreEvent.SystemEventId))
				{
					list.Add(CoreEvent.SystemEventId);
				}
				FindUnifiedLogEventsOptions searchOptions;
				List<IArchiveEventWithInitiator> list2;
				// The options object is built inline and assigned to searchOptions inside the
				// condition. The result is enqueued only for a positive count with a non-null
				// list.
				if (archiveManager.FindUnifiedLogEvents(searchOptions = new FindUnifiedLogEventsOptions(
					SelectedItemsStrict<Guid>.CreateStrictSelective(list), request.Options.SelectedCategories,
					request.Options.SelectedEventTypes, request.Options.StartTime, request.Options.FinishTime,
					request.Options.SelectedInitiatorTypes, request.Options.SelectedInitiators,
					request.Options.IsSearchFromBegin, request.Options.Offset, request.Options.Limit, request.Options.Comment, request.Options.ArchiveType,
					request.Options.TypeAndCategoryComparisonType), out list2) > 0 && list2 != null)
				{
					DateTime? startedFromTime = archiveManager.GetArchiveCollection().GetMinTimeArchive();
					_queue.Enqueue(new FindUnifiedLogEventsResult(startedFromTime, list2.ToArray()));
				}
			}
			catch (Exception ex)
			{
				LoggerFactory.LogError(ex);
			}
		}

		protected override void _PrepareDataForSending(UnifiedLogEventsRequest request)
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
