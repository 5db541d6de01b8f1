/*
 * Answers an archive-server-info request with at most one ArchiveServerInfo. _Initialize asks the
 * archive service for the info, writes the configured server name onto it when the lookup
 * succeeds, and enqueues it into _queue, which is also handed to the base as queueReader.
 * _WorkDone turns true once that queue is empty, so a failed or empty lookup ends the stream with
 * nothing sent.
 */
using System;
using Gardalor.Archiving;
using RequestProcessors;
using ServerCore;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace RequestProcessors
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
	internal class ArchiveServerInfoRequestProcessor : StreamedRequestProcessor<ArchiveServerInfoRequest, ArchiveServerInfo>
	{
		private readonly IMultiServerConfigReader _multiServerConfigReader;

		private DataQueue<ArchiveServerInfo> _queue;

		public override string ToString()
		{
			return "ArchiveServerInfoRequestProcessor";
		}

		public ArchiveServerInfoRequestProcessor(IMultiServerConfigReader multiServerConfigReader)
		{
			_multiServerConfigReader = multiServerConfigReader;
			_queue = new DataQueue<ArchiveServerInfo>(1, false, false);
			queueReader = _queue;
		}

		protected override void _Initialize(ArchiveServerInfoRequest request)
		{
			try
			{
				ArchiveServerInfo item;
				// The out value is enqueued below whenever it is non-null, even if
				// TryGetServerInfo returned false; in that case the server name is left unset.
				if (ServerCoreAccessor.GetArchiveService().TryGetServerInfo(true, request.ArchiveChannelType, out item) && item != null)
				{
					FillServerName(item);
				}
				if (item != null)
				{
					_queue.Enqueue(item);
				}
			}
			catch (Exception ex)
			{
                // Any failure is logged and swallowed, which leaves the queue empty so the request
                // completes with no data.
                LoggerFactory.LogError(ex);
			}
		}

		private void FillServerName(ArchiveServerInfo info)
		{
			try
			{
				info.ServerName = _multiServerConfigReader.GetServerName(ServerCoreAccessor.GetServerId());
			}
			catch (Exception ex)
			{
				// A failed name lookup is only logged; the info is still enqueued, just without a
				// server name.
				LoggerFactory.LogError(ex);
			}
		}

		protected override void _PrepareDataForSending(ArchiveServerInfoRequest request)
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
