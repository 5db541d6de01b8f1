/*
 * Answers an auto-update status request. It reports UpdateAvailable only when a release-level OS
 * update exists for the requested bitness and the client's product version is also outdated. In
 * every other case it reports UpToDate.
 */
using Gardalor;
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = true, NeedSameVersion = true, CanExecuteWhenIncorrectState = true)]
    class AutoUpdateStatusRequestProcessor : SingleObjectRequestProcessor<AutoUpdateStatusRequest, AutoUpdateStatusResponse>
    {
        protected override AutoUpdateStatusResponse ProcessAndGetResult(AutoUpdateStatusRequest request)
        {
            string productTypeVersion = request.ProductTypeVersion;

            // The && short-circuits, so IsClientOutdated runs only when HasUpdate is true. A
            // missing update therefore yields UpToDate however old the client is.
            if (ClientUpdateInfo.HasUpdate(new UpdateType
                {
                    UpdateLevel = AutoUpdateLevels.Release,
                    Is64Bit = request.Is64Bit,
                    UpdateTargetType = AutoUpdateType.OS
                }) && 
                ClientUpdateInfo.IsClientOutdated(
                productTypeVersion))
            {
                return new AutoUpdateStatusResponse(AutoUpdateStatus.UpdateAvailable);
            }

            return new AutoUpdateStatusResponse(AutoUpdateStatus.UpToDate);
        }
    }
}
