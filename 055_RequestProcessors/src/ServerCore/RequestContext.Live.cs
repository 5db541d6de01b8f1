using System.IO;

namespace ServerCore
{
    public partial class RequestContext
    {
        /// <summary>Wraps a response's output for streamed answers (live frames).</summary>
        public ResponseStreamFactory GetStreamFactory() => new ResponseStreamFactory();
    }

    /// <summary>Opens streamed response bodies.</summary>
    public class ResponseStreamFactory
    {
        /// <summary>The output as a streamed body (mode: how the parts are sent); a write longer than sendTimeoutMs ends it.</summary>
        public ResponseStream CreateResponseStream(Stream output, byte mode, int sendTimeoutMs) => new ResponseStream(output, sendTimeoutMs);
    }
}
