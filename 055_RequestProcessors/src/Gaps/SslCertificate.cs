using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public class SslCertificate
    {
        public object Data { get; set; }
        public CertificateType Type { get; set; }
        public object DefaultInfo { get; set; }
        public object Info { get; set; }
    }
}
