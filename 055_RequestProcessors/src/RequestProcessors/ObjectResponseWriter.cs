/*
 * Writes the formatter's own serialization of the data, and the formatter also chooses the content
 * type. A null payload is replaced by a Response with code 0 and message "Success", so every reply
 * has a body. Errors become a Response carrying the numeric status and its description.
 */
using System.Net;
using Gardalor.ClientServer.RawProcessors.ExternalCommands;

namespace RequestProcessors
{
    internal class ObjectResponseWriter : ResponseWriter
    {
        public ObjectResponseWriter(System.Action<HttpStatusCode, string, string> setStatusCodeAction, ResponseFormatter webSerializer)
            : base(setStatusCodeAction, webSerializer)
        {
        }

        protected override string GetContentType()
        {
            return requestInfo.GetContentType();
        }

        protected override string SerializeBody(object data)
        {
            if (data == null)
                data = new Response { Code = 0, Message = "Success" };

            return requestInfo.Serialize(data);
        }

        protected override string BuildErrorBody(McOldLegacyStatusCode status, string statusDescription)
        {
            var response = new Response { Code = (int)status, Message = statusDescription };
            return requestInfo.Serialize(response);
        }
    }
}
