/*
 * Handles a certificate callback by exporting the received certificate into a name-value pair and
 * passing it to the entry processor under the same id.
 */
using System.Security.Cryptography.X509Certificates;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class SslCertificateProvider : ICertificateCallback, IDbPasswordProvider
    {
        private readonly IEntryProcessor _processor;
        private readonly CertificateExporter _certificateInfoFactory;

        public SslCertificateProvider(IEntryProcessor processor)
        {
            _processor = processor;
            // One exporter is created per provider and reused for every callback.
            _certificateInfoFactory = new CertificateExporter();
        }

        public void OnCertificate(int id, X509Certificate2 certificate)
        {
            var pair = _certificateInfoFactory.Export(certificate);
            _processor.ProcessEntry(id, pair);
        }
    }
}
