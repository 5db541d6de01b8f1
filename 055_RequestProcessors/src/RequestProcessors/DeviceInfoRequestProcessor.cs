/*
 * Answers the getdeviceinfo request with a fixed device description. The model comes from
 * AnalyticsFeatureSwitch.GetProductName, and the serial number is this server's id. The type is in
 * the base class's local-only list, so this request is never forwarded to another server.
 */
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using ServerCore;
using Gardalor.ClientServer.DortevikHttpApi.JsonEntities;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestProcessorType = typeof(DeviceInfoRequestProcessor)
                              , RequestName = "getdeviceinfo", NeedAuth = false)]
    internal class DeviceInfoRequestProcessor : DortevikRequestProcessorBase
    {
        #region Fields

        private readonly ISingleServerConfigReader singleServerReader;

        #endregion

        #region Overrides

        protected override void ProcessAuthorizedRequest()
        {
            // The id is read through the reader passed as the constructor's first argument, not
            // the one the base class uses.
            var serverId = singleServerReader.TryGetServerId();

            var deviceInfo = new DeviceInfoDto
            {
                FirmwareVersion = "3.6.84",
                Vendor = "Example Vendor Ltd",
                Model = AnalyticsFeatureSwitch.GetProductName(),
                SerialNumber = serverId,
                PtzStatus = "supported"
            };

            SendJsonResponse(deviceInfo);
        }

        #endregion

        #region Construction & destruction

        public DeviceInfoRequestProcessor(ISingleServerConfigReader deviceServerConfigReader, IServerSettingsCache settingsCache, ILicenseParametersReader licenseParametersReader
                                  , ISingleServerConfigReader serverConfigReader, IServersConfigReader serversConfigReader)
            : base(settingsCache, licenseParametersReader, serverConfigReader, serversConfigReader)
        {
            // Only the first reader is stored here. The serverConfigReader argument goes to the
            // base constructor, which takes its own ServerId from it.
            singleServerReader = deviceServerConfigReader;
        }

        #endregion
    }
}
