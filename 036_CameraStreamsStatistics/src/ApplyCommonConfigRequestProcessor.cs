/*
 * Handles a request to apply the common configuration by telling the running gateway service to
 * reapply its configuration. The attribute lets it run without a license, authentication, loaded
 * configuration or matching version.
 */
using Gardalor;
using Gardalor.ClientServer;

namespace CameraStreamsStatistics
{
    [RequestProcessorRegInfo(NeedLicense=false, NeedAuth=false, NeedConfig = false, NeedSameVersion=false)]
    internal class ApplyCommonConfigRequestProcessor : RequestProcessor<GatewayApplyCommonConfigRequest>
    {
        public override string ToString()
        {
            return "SetNewConfigRequestProcessor";
        }

        protected override void ProcessRequestInternal(GatewayApplyCommonConfigRequest request)
        {
            // A missing gateway instance ends the request with an exception instead of being
            // ignored.
            if (!GatewayService.TryGetInstance(out var gateway))
            {
                throw new GardalorException("null reference gateway server builder, new config request");
            }
            gateway.ApplyConfiguration();
        }
    }
}
