/*
 * Serves a long-lived streamed info-channel request and also exposes it to other code as an
 * IChannelProcessor. The constructor creates an InfoChannelSession and hands that session's
 * EventQueue to the base class as queueReader. _Initialize registers this object in
 * HostHelpers.WorkerRegistry under the request id and starts the session, and _Release stops the
 * session and unregisters it. Other processors find it through that registry and push
 * subscriptions or events into the same session.
 */
using System;

using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;


namespace App.Secrets
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
	internal class InfoChannelRequestProcessor : StreamedRequestProcessor<InfoChannelRequest, CoreEvent>,
		HostHelpers.IChannelProcessor
	{
		static public DateTime StartTime;
		static public byte[] SharedKey;

		readonly InfoChannelSession _requestProcessor;
		readonly Guid _processorId;


		public InfoChannelRequestProcessor(IChannelsConfigReader channelsCfg, IMultiServerConfigReader serverCfg, ILicenseParametersReader licParams)
		{
			_processorId = Guid.NewGuid();
			// The session receives this processor and its ClientData, so it can call back into the
			// processor that owns it.
			_requestProcessor = new InfoChannelSession(channelsCfg, serverCfg, licParams, this.ClientData, this);

			MaxSentObjects = 60;
			this.queueReader = _requestProcessor.EventQueue;
		}
		#region IChannelProcessor
		public Guid GetChannelId() { return _processorId; }
		public bool IsReady() { return _requestProcessor.IsExternalClient; }

		string HostHelpers.IChannelProcessor.GetUserName() { return _requestProcessor.CurrentRequest.AuthInfo.UserName; }

		public void SubscribeEvents(SubscribeEventsRequest request) { _requestProcessor.UpdateSubscriptions(request); }

		AppEnvironment.ClientData HostHelpers.IChannelProcessor.GetClientData()
		{ return this.ClientData; }
		void HostHelpers.IChannelProcessor.EnqueueEvent(CoreEvent e)
		{ _requestProcessor.EventQueue.Enqueue(e); }

		#endregion


		/// <summary>
		/// Always false, so the base class is never told that the stream's work has finished.
		/// </summary>
		protected override bool _WorkDone { get { return false; } }


		public override string ToString() { return "InfoChannelRequestProcessor"; }

		protected override void _Initialize(InfoChannelRequest request) { HostHelpers.WorkerRegistry.Register(request.Id, this); _requestProcessor.StartInfoChannel(request); }
		protected override void _PrepareDataForSending(InfoChannelRequest requestType) { _requestProcessor.CheckClientStatus(requestType); }
		/// <summary>
		/// If the session holds no current request, Guid.Empty is passed to Unregister.
		/// </summary>
		protected override void _Release() { _requestProcessor.StopInfoChannel(); HostHelpers.WorkerRegistry.Unregister(_requestProcessor.CurrentRequest?.Id ?? Guid.Empty); }
		protected override Exception _ValidateRequestSafe(InfoChannelRequest request) { return _requestProcessor.ValidateClients(request); }
	}
}
