/*
 * Returns a JSON array with one object per configured channel, holding the channel id and the ids
 * of its attached analytics modules. AfterConstruct prepares the response as chunked,
 * non-keep-alive JSON with wildcard CORS headers. ProcessRequest then builds and sends the body.
 * Any exception becomes a 500 response that carries the exception message.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Newtonsoft.Json;
using ServerCore;
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "getcameraswithanalystmodules", NeedAuth = true, RequestProcessorType = typeof(CamerasWithAnalystModulesRequestProcessor))]
    class CamerasWithAnalystModulesRequestProcessor : RequestProcessorBase
    {
        private readonly ISingleServerConfigReader _singleServerConfigReader;

        public CamerasWithAnalystModulesRequestProcessor(ISingleServerConfigReader singleServerConfigReader)
        {
            _singleServerConfigReader = singleServerConfigReader;
        }

        public override void ProcessRequest()
        {
            try
            {
                // The whole chain is dereferenced without checks, so a null config or channel list
                // throws and ends up in the catch as a 500. An empty channel list gives "[]".
                var response = JsonConvert.SerializeObject(_singleServerConfigReader.TryGetSingleServerConfig().Config.ChannelsConfig.SecChannels.Select(channel => new CameraRegistrationRequest
                {
                    CameraId = channel.Id,
                    AnalyticModuleIds = channel.AttachedAnalysts
                }));

                // The JSON goes out with status 200.
                SendResponse(HttpStatusCode.OK, response, true);
            }
            catch (Exception ex)
            {
                SendErrorResponse(HttpStatusCode.InternalServerError, ex.Message);
            }
        }


        protected override void AfterConstruct()
        {
            var response = GetResponse();
            // Chunked sending means no content length has to be known before writing. With
            // keep-alive off, the connection closes after this response.
            response.SetSendChunked(true);
            response.SetKeepAlive(false);
            response.SetContentType("application/json");
            response.SetContentEncoding(Encoding.UTF8);
            // Both CORS headers are wildcards, so a browser script from any origin, sending any
            // headers, can read this response.
            response.AddHeader("Access-Control-Allow-Origin", "*");
            response.AddHeader("Access-Control-Allow-Headers", "*");

            // Initialization is finished only after every header above is set.
            base.FinishInitialization();
        }
    }
}
