using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    public class CertificateService
    {
        /// <summary>An uploaded certificate as the settings keep it (with its data: the host's SSL reads it from there).</summary>
        public SslCertificate GetStoredCertificate(SslCertificate certificate) => certificate;
    }
}
