/*
 * Turns an X509Certificate2 into the separate certificate and key files that the nginx
 * configuration refers to. It writes the certificate as a temporary PFX file, then runs openssl
 * pkcs12 twice: once to extract the client certificate and once the unencrypted private key, each
 * to a fixed path. It then deletes the temporary file. Export returns the certificate path as the
 * pair's name and the key path as its value.
 */
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Common.NetCore.Debian.Shell;

namespace ActiveDirectoryAuth
{
    internal class CertificateExporter
    {
        private readonly string _tempCertificateFilePath = $"/etc/ssl/Brirarel-certificate_{default(Guid)}.pfx";
        private readonly string _sslCertificateKeyPath = "/etc/ssl/private/Brirarel-ssl.key";
        private readonly string _sslCertificatePath = "/etc/ssl/certs/Brirarel-ssl.crt";
        private readonly Logger _log = AppLog.P5eRGA8CXg("OpenSsl");

        public NameValuePair Export(X509Certificate2 certificate)
        {
            SaveCertificateAsPfxFile(certificate);
            ConvertCertificateInPfxToSslFormat();
            File.Delete(_tempCertificateFilePath);

            return new NameValuePair(_sslCertificatePath, _sslCertificateKeyPath);
        }

        private void SaveCertificateAsPfxFile(X509Certificate2 certificate)
        {
            // The password passed to openssl in ConvertCertificateInPfxToSslFormat has to match
            // this export password.
            var certificatePfxContent = certificate.Export(X509ContentType.Pfx, "brirarel_export");
            File.WriteAllBytes(_tempCertificateFilePath, certificatePfxContent);
        }

        private void ConvertCertificateInPfxToSslFormat()
        {
            var command = "openssl";
            var keyArgs = $"pkcs12 -in {_tempCertificateFilePath} -nocerts -nodes -out {_sslCertificateKeyPath} -password pass:brirarel_export";
            var cerArgs = $"pkcs12 -in {_tempCertificateFilePath} -clcerts -nokeys -out {_sslCertificatePath} -password pass:brirarel_export";

            // A failing openssl run is only logged, so Export still deletes the PFX and returns
            // both paths even if the output files were not written.
            try
            {
                var shellCommandTimeoutMs = 5000;
                ShellRunner.Execute(command, cerArgs, shellCommandTimeoutMs);
                ShellRunner.Execute(command, keyArgs, shellCommandTimeoutMs);
            }
            catch (ShellCommandExecutionException exception)
            {
                _log.f9y57Vlv7Ml(exception, "Could not execute the certificate file generation command");
            }
        }
    }
}
