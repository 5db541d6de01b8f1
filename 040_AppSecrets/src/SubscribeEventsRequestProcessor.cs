/*
 * Handles a request to change event subscriptions on an existing info channel. Validation looks up
 * the channel's worker by InfoChannelId and keeps its InfoChannelRequestProcessor. Processing then
 * forwards the request to that processor's SubscribeEvents.
 */
using System;

using Gardalor.ClientServer;

using LocalizedTexts;


namespace App.Secrets
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
	internal class SubscribeEventsRequestProcessor : RequestProcessor<SubscribeEventsRequest>
	{
		private InfoChannelRequestProcessor processor;

		public override string ToString() { return "SubscribeEventsRequestProcessor"; }

		protected override Exception _ValidateRequestSafe(SubscribeEventsRequest request)
		{
			var worker = HostHelpers.WorkerRegistry.GetWorker(request.InfoChannelId);
			if (worker != null)
			{
				this.processor = (InfoChannelRequestProcessor)worker.E1u3ZAf6aga();
			}

			// An unknown id is reported by returning a ServerRequestErrorException rather than
			// throwing it, so ProcessRequestInternal depends on validation having set processor.
			return (this.processor == null)
				? (new ServerRequestErrorException(InfoChannelTexts.InfoChannelNotFound()))
				: null;
		}

		protected override void ProcessRequestInternal(SubscribeEventsRequest request)
		{
			this.processor.SubscribeEvents(request);
		}
	}
}
