/*
 * Opens FluentFTP connections to the server named in the general settings. ConnectAsync builds one
 * client from the host, port and credentials, adding explicit TLS when secure connection is
 * enabled. ConnectWithRetryAsync calls ConnectAsync repeatedly until it succeeds or the token is
 * cancelled. Both methods log through the shared logger held by LanvizaPlugin, so
 * LanvizaPlugin.Initialize must run first.
 */
using System;
using PluginContracts;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using FluentFTP;
using Lanviza.Settings.GeneralSettings;

namespace FtpFileSync
{
    public class FtpConnector
    {
        /// <summary>
        /// Host and port are copied once in the constructor, so later changes to the settings
        /// object do not affect them, while user name, password and the TLS flag are read on each
        /// connect.
        /// </summary>
        private readonly string _host;
        private readonly int _port;
        private readonly LanvizaGeneralSettings _settings;

        public FtpConnector(LanvizaGeneralSettings settings)
        {
            _host = settings.FtpServerHost;
            _port = settings.FtpServerPort;
            _settings = settings;
        }

        internal async Task<FtpClient> ConnectWithRetryAsync(CancellationToken cancellationToken)
        {
            // Any exception from a connect attempt, including cancellation thrown inside
            // ConnectAsync, is logged and followed by a 60-second wait. If the token fires during
            // that wait, Task.Delay throws from inside the catch block and the exception leaves
            // the method.
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    FtpClient client = await ConnectAsync(cancellationToken);

                    LanvizaPlugin.GetLogger().VeK570Na9GU($"Lanviza. Successful ftp client connected to {_host}");

                    return client;
                }
                catch (Exception ex)
                {
                    LanvizaPlugin.GetLogger().f9y57Vlv7Ml(ex, $"Lanviza. Connection error to {_host}:{_port}.");

                    await Task.Delay(60000, cancellationToken);
                }
            }

            // Reached only when the token is already cancelled as the loop condition is checked.
            throw new OperationCanceledException();
        }

        public async Task<FtpClient> ConnectAsync(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            string userName = _settings.UserName;
            string password = _settings.Password;

            FtpClient ftpClient = new FtpClient();
            ftpClient.Host = _host;
            ftpClient.Port = _port;
            ftpClient.Credentials = new NetworkCredential(userName, password);

            // In explicit mode, FluentFTP connects on the normal port and then upgrades the
            // session to TLS.
            if (_settings.IsSecureConnectionEnabled)
            {
                ftpClient.EncryptionMode = FtpEncryptionMode.Explicit;
                // The server certificate is accepted only when the SSL policy check reports no
                // errors.
                ftpClient.ValidateCertificate += delegate(FtpClient client, FtpSslValidationEventArgs ftpSslValidationEventArgs)
                {
                    ftpSslValidationEventArgs.Accept = ftpSslValidationEventArgs.PolicyErrors == SslPolicyErrors.None;
                };
            }

            await ftpClient.ConnectAsync(cancellationToken);

            return ftpClient;
        }
    }
}
