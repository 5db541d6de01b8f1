using System.IO;
using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class StreamedRequestParams : IRequestProcessorParams
    {
        public StreamedRequestParams()
        {
        }

        public StreamedRequestParams(ClientData clientData, Stream stream, ConnectionContext connection, SecuritySettings securitySettings, SessionContext session, NetworkType networkType, dynamic streamedRequest)
        {
            ClientData = clientData;
            Stream = stream;
            Connection = connection;
            SecuritySettings = securitySettings;
            Session = session;
            NetworkType = networkType;
            StreamedRequest = streamedRequest;
        }

        public Stream Stream { get; set; }
        public ConnectionContext Connection { get; set; }
        public SecuritySettings SecuritySettings { get; set; }
        public SessionContext Session { get; set; }
        public NetworkType NetworkType { get; set; }
        public dynamic StreamedRequest { get; set; }

        public Stream GetStream() { throw new NotImplementedException(); }
        public ConnectionContext GetConnection() { throw new NotImplementedException(); }
        public SecuritySettings GetSecuritySettings() { throw new NotImplementedException(); }
        public SessionContext GetSession() { throw new NotImplementedException(); }
        public ClientData ClientData { get; set; }
        public User User { get; set; }
    }
}
