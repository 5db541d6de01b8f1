namespace RequestProcessors
{
    /// <summary>An RTSP response with only a status line and CSeq.</summary>
    internal abstract class StatusOnlyResponse : ResponseBase
    {
        private readonly string statusLine;
        private readonly string extraHeaders;

        protected StatusOnlyResponse(int cSeq, string statusLine, string extraHeaders = "") : base(cSeq)
        {
            this.statusLine = statusLine;
            this.extraHeaders = extraHeaders;
        }

        public override string BuildResponse()
        {
            return "RTSP/1.0 " + statusLine + "\r\nCSeq: " + cSeq + "\r\n" + extraHeaders + "\r\n";
        }
    }

    /// <summary>401: the client must sign in (Basic).</summary>
    internal class UnauthorizedResponse : StatusOnlyResponse
    {
        public UnauthorizedResponse(int cSeq) : base(cSeq, "401 Unauthorized", "WWW-Authenticate: Basic realm=\"RTSP\"\r\n") { }
    }

    internal class BadRequestResponse : StatusOnlyResponse
    {
        public BadRequestResponse(int cSeq) : base(cSeq, "400 Bad Request") { }
    }

    internal class InternalErrorResponse : StatusOnlyResponse
    {
        public InternalErrorResponse(int cSeq) : base(cSeq, "500 Internal Server Error") { }
    }
}
