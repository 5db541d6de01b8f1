using System;
using ServerCore;

namespace Gardalor.Config
{
    /// <summary>The server's SSL certificate: where it comes from, its description, the default description and the file (null when not loaded).</summary>
    [Serializable]
    public class SslCertificate
    {
        public SslCertificate()
        {
        }

        public SslCertificate(CertificateType type, CertificateInfo info, CertificateInfo defaultInfo, byte[] data)
        {
            Type = type;
            Info = info;
            DefaultInfo = defaultInfo;
            Data = data;
        }

        public CertificateType Type { get; set; }
        public CertificateInfo Info { get; set; }
        public CertificateInfo DefaultInfo { get; set; }
        public byte[] Data { get; set; }
    }
}
