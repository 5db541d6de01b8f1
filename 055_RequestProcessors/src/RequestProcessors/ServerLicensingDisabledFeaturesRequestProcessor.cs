/*
 * Returns, for an authenticated client with a loaded config, the platform's disabled license
 * features as one ServerLicensingDisabledFeatures object. The result is built on each request from
 * the license modules reached through the injected RequestContext and wrapped in
 * ServerPlatformDisabledModules.
 */
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Процессор потокового запроса ServerLicensingDisabledFeaturesRequest 
    /// (для получения списка отключённых функций лицензии).
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = false, NeedSameVersion = false)]
    public class ServerLicensingDisabledFeaturesRequestProcessor :
        SingleObjectRequestProcessor<ServerLicensingDisabledFeaturesRequest, ServerLicensingDisabledFeatures>
    {
        private readonly RequestContext platformServices;

        public ServerLicensingDisabledFeaturesRequestProcessor(RequestContext platformServices)
        {
            this.platformServices = platformServices;
        }

        protected override ServerLicensingDisabledFeatures ProcessAndGetResult(
            ServerLicensingDisabledFeaturesRequest request)
        {
            // The disabled feature set is read anew for every request and is not cached in this
            // processor.
            return new ServerLicensingDisabledFeatures(
                new ServerPlatformDisabledModules(
                    platformServices.GetInfo().GetLicenseModules().PlatformDisabledFeatures
                )
            );
        }
    }
}
