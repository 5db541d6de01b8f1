/*
 * Handles a request that carries core events by publishing each one through ServerCoreAccessor in
 * the order given. It derives from the non-streamed RequestProcessor and produces no data of its
 * own.
 */
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true)]
	internal class GenerateSystemEventsRequestProcessor : RequestProcessor<GenerateSystemEventsRequest>
	{
		public override string ToString()
		{
			return "GenerateSystemEventsRequestProcessor";
		}

		protected override void ProcessRequestInternal(GenerateSystemEventsRequest request)
		{
			foreach (Gardalor.RealTimeFrameProviding.CoreEvent coreEvent in request.CoreEvents)
			{
				ServerCoreAccessor.PublishCoreEvent(coreEvent);
			}
		}
	}

}
