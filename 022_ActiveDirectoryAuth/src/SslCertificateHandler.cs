/*
 * Handles a certificate callback by sending the certificate and key file paths from the cloud
 * config to the entry processor under the callback's id. If either path is missing, it logs and
 * sends nothing for that id.
 */
using System.Security.Cryptography.X509Certificates;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class SslCertificateHandler : ICertificateCallback, IDbPasswordProvider
    {
        private readonly IEntryProcessor _processor;
        private readonly ICloudConfigProvider _configProvider;

        public SslCertificateHandler(IEntryProcessor processor, ICloudConfigProvider configProvider)
        {
            _processor = processor;
            _configProvider = configProvider;
        }

        public void OnCertificate(int id, X509Certificate2 certificate)
        {
            CloudConfig config = _configProvider.GetCloudConfig();
            // Both paths are required; a null or empty value in either one skips processing.
            if (string.IsNullOrEmpty(config.SslCertPath)||
                string.IsNullOrEmpty(config.SslCertKeyPath))
            {
                AppLog.tVbRvDa778("Ssl Certificate paths aren't found in CloudConfig");
                return;
            }
            // The pair carries the certificate path first and the key path second.
            var pair = new NameValuePair(config.SslCertPath, config.SslCertKeyPath);
            _processor.ProcessEntry(id, pair);
        }
    }
}
