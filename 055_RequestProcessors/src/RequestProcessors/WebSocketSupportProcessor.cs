/*
 * Reports whether the gateway client supports keep-alive as a WebSocketSupportResponse, serialized
 * in a format chosen from the request parameters and headers. Any exception is logged and turned
 * into a 500 response with an empty body.
 */
using System;
using System.Net;
using System.Text;
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "websocketsupport",
         RequestProcessorType = typeof(WebSocketSupportProcessor))]
   class WebSocketSupportProcessor : RequestProcessorBase
    {
        private readonly GatewayClient _timeSettings;

        public WebSocketSupportProcessor(RequestContext clientProvider)
        {
            _timeSettings = clientProvider.GetGatewayClient();
        }

        public override void ProcessRequest()
        {
            try
            {
                var format = ResponseFormatter.Create(RequestParameters, GetUsedInput().GetHeaders(), true);
                // The IsWebSocketSupported field carries the result of IsIsKeepAliveSupported.
                bool webSocketSupported = _timeSettings.IsIsKeepAliveSupported();
                var response = new WebSocketSupportResponse { IsWebSocketSupported = webSocketSupported };
                var responseString = format.Serialize(response);

                // The body is written as UTF-8 bytes, and the content type comes from the same
                // formatter, so the two match.
                var buffer = Encoding.UTF8.GetBytes(responseString);
                MyResponse.ContentType = format.GetContentType();
                MyResponse.OutputStream.Write(buffer, 0, buffer.Length);
                MyResponse.OutputStream.Close();
            }
            catch (Exception ex)
            {
                LoggerInstance.Exception(ex, "Error processing WebSocketSupport request.");
                MyResponse.StatusCode = (int) HttpStatusCode.InternalServerError;
                MyResponse.Close();
            }
        }
    }
}
