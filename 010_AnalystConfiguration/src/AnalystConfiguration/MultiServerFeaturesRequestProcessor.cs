/*
 * Answers the "multiserverfeaturesinfo" raw request with a serialized summary of the features
 * disabled on every server in the current videowall config. Each server's license parameters
 * become one disabled-features entry, and the entries are combined into a single multiserver
 * object that is sent back as text. Any failure along the way is logged and answered with status
 * 500 and a short fixed message.
 */
using Gardalor.Config;
using Gardalor.ClientServer;
using AppEnvironment;
using System;
using System.Linq;
using System.Net;

namespace AnalystConfiguration
{
    [RawRequestProcessorRegInfo(RequestName = "multiserverfeaturesinfo", NeedLicense = false, RequestProcessorType = typeof(MultiServerFeaturesRequestProcessor))]
    class MultiServerFeaturesRequestProcessor : DateTimeParser
    {
        private readonly IAppServiceHost _serverProvidingService;

        public MultiServerFeaturesRequestProcessor(IAppServiceHost serverProvidingService)
        {
            _serverProvidingService = serverProvidingService;
        }

        public override void ProcessRequest()
        {
            try
            {
                // The server list is read from the config store on every request, so each answer
                // reflects the config at that moment.
                var response = RemoteClientLookup.SerializeObject(
                    DisabledFeaturesInfoFactory.CreateMultiserverInfo(
                        _serverProvidingService.VideowallConfigStore().GetConfig().Servers.Select(
                            x => LicParamsExtension.GetDisabledFeaturesInfo(x.LicParams))));

                SendTextResponse(HttpStatusCode.OK, response, true);
            }
            catch (Exception e)
            {
                ErrorLog.LogError(e, "Error while send multi server disabled features info. (2BEDB746-6904-44E3-966B-EF6E1BF6B1E8)");
                SendTextResponse(HttpStatusCode.InternalServerError, "Can't read disabled features info.", true);
            }
        }
    }
}
