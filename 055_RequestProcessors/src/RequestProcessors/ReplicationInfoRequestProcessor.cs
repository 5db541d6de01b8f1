/*
 * Lets an authorized client optionally turn manual replication on or off, and returns the
 * resulting replication info as one item. Unlike the other processors here, the work happens in
 * _PrepareDataForSending, and completion is tracked by the _workDone flag instead of by the queue
 * count.
 */
using System;
using Gardalor.ClientServer;
using ServerCore;
using Gardalor;
using Gardalor.Config;

namespace RequestProcessors
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
	internal class ReplicationInfoRequestProcessor : StreamedRequestProcessor<ReplicationInfoRequest, Gardalor.ClientServer.ReplicationInfo>
	{
		private readonly IAuthorizator _authorizator;

		private DataQueue<Gardalor.ClientServer.ReplicationInfo> _queue;

		private bool _workDone;

		public ReplicationInfoRequestProcessor(IAuthorizator authorizator)
		{
			_queue = new DataQueue<Gardalor.ClientServer.ReplicationInfo>(1, false, false);
			_authorizator = authorizator;
			queueReader = _queue;
		}

		public override string ToString()
		{
			return "ReplicationInfoRequestProcessor";
		}

		protected override void _Initialize(ReplicationInfoRequest request)
		{
		}

		protected override void _PrepareDataForSending(ReplicationInfoRequest request)
		{
			// The setting is applied before CreateReplicationInfo so that the returned info
			// already reflects it; a null value leaves the setting unchanged.
			if (request.EnableManualReplication != null)
			{
				ServerCoreAccessor.SetManualReplication(request.EnableManualReplication.Value);
			}
			Gardalor.ClientServer.ReplicationInfo item = ServerCoreAccessor.CreateReplicationInfo();
			_queue.Enqueue(item);
			_workDone = true;
		}

		protected override bool _WorkDone
		{
			get { return _workDone; }
		}

		protected override void _Release()
		{
			_queue = null;
		}

		protected override Exception _ValidateRequestSafe(ReplicationInfoRequest request)
		{
			// Access is granted to an authenticated user whose group can configure, or else to the
			// super user. When no user is found, the anti-flood check runs before the not-allowed
			// error is returned.
			User user = _authorizator.TryGetAuthenticatedUser(request.AuthInfo);
			if (user != null && user.Group != null && user.Group.CanConfigure)
			{
				return null;
			}
			if (!_authorizator.AuthenticateSuperUser(request.AuthInfo))
			{
				if (user == null)
				{
					base.CheckAntiFloodWhenIncorrectLoginOrPassword();
				}
				return new ServerRequestErrorException(ErrorMessages.ErrorMessages.GetNotAllowedText());
			}
			return null;
		}
	}

}
