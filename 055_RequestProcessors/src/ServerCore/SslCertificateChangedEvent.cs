using System;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>The server's SSL certificate was replaced: the machine and the new certificate's name.</summary>
    [Serializable]
    public class SslCertificateChangedEvent : RawEvent
    {
        public SslCertificateChangedEvent(string machineName, string certificateName)
        {
            MachineName = machineName;
            CertificateName = certificateName;
        }

        public string MachineName { get; }
        public string CertificateName { get; }
    }
}
