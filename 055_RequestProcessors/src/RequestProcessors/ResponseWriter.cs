/*
 * Chooses a response format for an external command from the request's parameters and Accept
 * header. Results and errors then go out through a single send callback that takes a status,
 * content type and body. Subclasses define the content type and serialization. Errors carry a
 * legacy status code, which a fixed table translates to HTTP. RequestHelpers supplies the header
 * and parameter checks behind the format choice.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Gardalor.ClientServer.RawProcessors.BaseResponses;

namespace RequestProcessors {
    public abstract class ResponseWriter {
        /// <summary>
        /// Receives the status code, content type and body; this class never writes to the response
        /// itself.
        /// </summary>
        readonly Action<HttpStatusCode, string, string> sendResponse;
        protected readonly ResponseFormatter requestInfo;

        /// <summary>
        /// Every legacy code passed to SendError must appear here, or ToHttpStatusCode throws. Both
        /// UnknownCommand and BadRequest map to 400, and ClientNotFound maps to 403.
        /// </summary>
        static readonly Dictionary<Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode, HttpStatusCode> statusCodeMap = new Dictionary<Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode, HttpStatusCode> {
            { Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.Success, HttpStatusCode.OK },
            { Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.BadRequest, HttpStatusCode.BadRequest },
            { Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.UnknownCommand, HttpStatusCode.BadRequest },
            { Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.ClientNotFound, HttpStatusCode.Forbidden },
            { Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.InternalError, HttpStatusCode.InternalServerError }
        };

        protected abstract string GetContentType();

        protected abstract string SerializeBody(object result);

        protected abstract string BuildErrorBody(Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode statusCode, string message);

        protected ResponseWriter(Action<HttpStatusCode, string, string> send, ResponseFormatter formatter) {
            sendResponse = send;
            requestInfo = formatter;
        }

        /// <summary>
        /// JSONP takes precedence over the Accept header, so callback=f with Accept:
        /// application/json still gets the JSON writer. Plain text is chosen only when neither
        /// JSONP nor an xml or json Accept value applies.
        /// </summary>
        public static ResponseWriter CreateResponder(Action<HttpStatusCode, string, string> send, Dictionary<string, string> parameters, System.Collections.Specialized.NameValueCollection headers) {
            var formatter = ResponseFormatter.Create(parameters, headers, false);
            if (parameters.IsJsonpRequest())
                return new JsonResponseWriter(send, formatter);

            if (headers.HeaderContains(HttpRequestHeader.Accept, "application/xml") || headers.HeaderContains(HttpRequestHeader.Accept, "application/json"))
                return new ObjectResponseWriter(send, formatter);

            return new PlainTextResponseWriter(send, formatter);
        }

        /// <summary>
        /// Successful results are always sent with 200.
        /// </summary>
        public void SendResult(object result) {
            var body = SerializeBody(result);
            sendResponse(HttpStatusCode.OK, GetContentType(), body);
        }

        public void SendUnknownCommand() {
            SendError(Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.UnknownCommand, "Unknown command");
        }       
        
        public void SendBadArguments() {
            SendError(Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.BadRequest, "Bad command arguments");
        }       
        
        public void SendInternalError() {
            SendError(Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.InternalError, "Internal error");
        }

        public void SendClientNotFound() {
            SendError(Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode.ClientNotFound, "Client not found error");
        }

        void SendError(Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode statusCode, string message) {
            HttpStatusCode httpStatusCode = ToHttpStatusCode(statusCode);
            var body = BuildErrorBody(statusCode, message);
            sendResponse(httpStatusCode, GetContentType(), body);
        }

        static HttpStatusCode ToHttpStatusCode(Gardalor.ClientServer.RawProcessors.ExternalCommands.McOldLegacyStatusCode statusCode) {
            HttpStatusCode httpStatusCode;
            // An unmapped code raises an exception instead of sending a default status.
            return !statusCodeMap.TryGetValue(statusCode, out httpStatusCode) ? throw new Gardalor.GardalorException(string.Format("McHttpResponse: there is no conformity between " + "McHttpStatusCode:\"{0}\" and HttpStatusCode", statusCode)) : httpStatusCode;
        }
    }

    static class RequestHelpers {
        /// <summary>
        /// Matches by substring across all values of the header, so an Accept of application/json;
        /// charset=utf-8 matches application/json. A missing header returns false.
        /// </summary>
        internal static bool HeaderContains(this System.Collections.Specialized.NameValueCollection headers, HttpRequestHeader header, string value) {
            var values = headers.GetValues(header.ToString());
            if (values != null) foreach (var item in values) {
                    if (item.Contains(value))
                        return true;
                }
            return false;
        }

        internal static bool DictionaryValueEquals(this Dictionary<string, string> dictionary, string key, string value) {
            // Only the stored value is lowercased, so the expected value must be given in lower
            // case; for example, responsetype=JSONP matches jsonp.
            return dictionary.TryGetValue(key, out var actual) && actual.ToLowerInvariant() == value;
        }

        internal static bool IsJsonpRequest(this Dictionary<string, string> parameters) {
            // Either responsetype=jsonp or the presence of a callback parameter, whatever its
            // value, marks the request as JSONP.
            return DictionaryValueEquals(parameters, "responsetype", "jsonp") || parameters.ContainsKey("callback");
        }
    }
}
