using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class CommandResponseWriter
    {
        // <gen>
        public void WriteClientNotFound() { throw new NotImplementedException(); }
        public void WriteInternalError() { throw new NotImplementedException(); }
        public void WriteResult(object result) { throw new NotImplementedException(); }
        public void WriteUnknownCommand() { throw new NotImplementedException(); }
        public void WriteInvalidArguments() { throw new NotImplementedException(); }
        public static CommandResponseWriter Create(object sendResponse, object getParameters, object getRequest) { throw new NotImplementedException(); }
        // </gen>
    }
}
