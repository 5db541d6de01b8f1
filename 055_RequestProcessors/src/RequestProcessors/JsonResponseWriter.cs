/*
 * Writes every response as a JSON envelope: a JsonResult whose Info prologue holds a numeric error
 * code, the current UTC timestamp and a message, with the payload in Result. Success wraps the
 * data with code Success and message "Success". Errors reuse the same envelope with a null Result.
 * The base class's requestInfo formatter does the actual serialization.
 */
using System;
using System.Net;
using Gardalor.ClientServer.RawProcessors.ExternalCommands;
using Logging;

namespace RequestProcessors
{
    internal class JsonResponseWriter : ResponseWriter
    {
        public JsonResponseWriter(Action<HttpStatusCode, string, string> setStatusCodeAction, ResponseFormatter webSerializer)
            : base(setStatusCodeAction, webSerializer)
        {
        }

        protected override string GetContentType()
        {
            // The content type is fixed here and is not taken from the formatter.
            return "application/javascript";
        }

        protected override string SerializeBody(object data)
        {
            var jsonResult = WrapWithJsonResult(data);
            return requestInfo.Serialize(jsonResult);
        }

        /// <summary>
        /// The defaults make a plain call produce a success envelope; the error path overrides both
        /// the code and the message.
        /// </summary>
        private static JsonResult WrapWithJsonResult(object data, McOldLegacyStatusCode statusCode = McOldLegacyStatusCode.Success, string message = "Success")
        {
            var prologue = new JsonPrologue
            {
                ErrorCode = (int)statusCode,
                Timestamp = DateTime.UtcNow,
                Message = message
            };

            return new JsonResult
            {
                Info = prologue,
                Result = data
            };
        }

        protected override string BuildErrorBody(McOldLegacyStatusCode status, string statusDescription)
        {
            // A null payload keeps the error reply in the same shape as a success reply, so
            // clients read Info the same way.
            var jsonResult = WrapWithJsonResult(null, status, statusDescription);
            return requestInfo.Serialize(jsonResult);
        }

        [Serializable]
        [ClientData]
        private class JsonResult
        {
            public JsonPrologue Info { get; set; }

            public object Result { get; set; }
        }

        [Serializable]
        [ClientData]
        private class JsonPrologue
        {
            public DateTime Timestamp { get; set; }

            public int ErrorCode { get; set; }

            public string Message { get; set; }
        }
    }
}
