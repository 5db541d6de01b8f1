/*
 * Writes a plain-text header block followed by the body. Success bodies are the formatter's
 * serialization of the data, reported under status Success; errors carry only the status and
 * description. FormatCallbackResult builds the header lines, a blank separator line and then the
 * body.
 */
using System;
using System.Net;
using System.Text;
using Gardalor.ClientServer.RawProcessors.ExternalCommands;

namespace RequestProcessors
{
    internal class PlainTextResponseWriter : ResponseWriter
    {
        public PlainTextResponseWriter(System.Action<HttpStatusCode, string, string> setStatusCodeAction, ResponseFormatter webSerializer)
            : base(setStatusCodeAction, webSerializer)
        {
        }

        protected override string GetContentType()
        {
            return "text/plain";
        }

        protected override string SerializeBody(object data)
        {
            var jsonData = requestInfo.Serialize(data);
            return FormatCallbackResult(McOldLegacyStatusCode.Success, "Success", jsonData);
        }

        protected override string BuildErrorBody(McOldLegacyStatusCode status, string statusDescription)
        {
            return FormatCallbackResult(status, statusDescription);
        }

        private static string FormatCallbackResult(McOldLegacyStatusCode status,
            string statusMessage, string body = "")
        {
            var stringBuilder = new StringBuilder();

            // string.Format without a provider uses the current culture, so the timestamp text
            // depends on the server locale.
            stringBuilder.AppendLine(string.Format("Timestamp: {0}", DateTime.UtcNow));
            stringBuilder.AppendLine(string.Format("Error code: {0}", (int)status));
            stringBuilder.AppendLine(@"Message: " + statusMessage);

            if (!string.IsNullOrEmpty(body))
            {
                // Body-length counts UTF-8 bytes, not characters: a body of "é{}" gives 4. The
                // line appears only for a non-empty body.
                var bodyLength = Encoding.UTF8.GetBytes(body).Length;
                stringBuilder.AppendLine(string.Format("Body-length: {0}", bodyLength));
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendLine(body);

            return stringBuilder.ToString();
        }
    }
}
