/*
 * Keeps the nginx configuration in step with the application's ports and certificate, and checks
 * the secure-connection id that nginx adds to requests. Each update method loads the file through
 * NginxConfigFile and returns early if nothing changed. Otherwise it writes the new values, saves
 * and restarts nginx, all under one lock so concurrent updates cannot interleave their load and
 * save. IsSecureConnection compares a request's NginxSecureConnection parameter with the id read
 * lazily from the file.
 */
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using Common.NetCore.Debian.Shell;
using JetBrains.Annotations;

namespace ActiveDirectoryAuth
{
    internal class NginxService : IEntryProcessor, INginxPortsUpdater, IDbPasswordProvider, INginxConfigManager
    {
        [NotNull] private readonly NginxConfigFile _configurationFileService;
        [NotNull] private Lazy<string> _nginxSecureConnectionParamLazy;
        [NotNull] private readonly Logger _log = AppLog.P5eRGA8CXg("Nginx");
        private readonly object _lockObject = new object();

        public NginxService()
        {
            _configurationFileService = new NginxConfigFile();
            // With PublicationOnly, a read that throws is not cached and the next access tries
            // again. Concurrent first accesses may each read the file, and one result is kept.
            _nginxSecureConnectionParamLazy = new Lazy<string>(GetNginxSecureConnectionParam, LazyThreadSafetyMode.PublicationOnly);
        }

        public void UpdatePorts([NotNull] PortsUpdateRequest externalServerUrl)
        {
            lock (_lockObject)
            {
                var configurationFile = _configurationFileService.Load();

                // Only the HTTP and HTTPS ports are compared; equal values skip both the save and
                // the nginx restart.
                if (configurationFile.MajorNumber() == externalServerUrl.ExternalHttpPort() &&
                    configurationFile.MinorNumber() == externalServerUrl.ExternalHttpsPort())
                {
                    return;
                }

                configurationFile.SetMajorNumber(externalServerUrl.ExternalHttpPort());
                configurationFile.SetMinorNumber(externalServerUrl.ExternalHttpsPort());
                _configurationFileService.Save(configurationFile);
                
                ReloadConfiguration();
            }
        }

        public void RemoveEntry(int port)
        {
            lock (_lockObject)
            {
                var configurationFile = _configurationFileService.Load();
                if (configurationFile.StartSector() == port)
                {
                    return;
                }

                // Save writes StartSector as the proxy target of the plain HTTP block's root
                // location.
                configurationFile.SetStartSector(port);
                _configurationFileService.Save(configurationFile);

                ReloadConfiguration();
            }
        }

        public void SelectEntry(int port)
        {
            lock (_lockObject)
            {
                var configurationFile = _configurationFileService.Load();
                if (configurationFile.EndSector() == port)
                {
                    return;
                }

                // Save writes EndSector as the proxy target of the /webapi/ location.
                configurationFile.SetEndSector(port);
                _configurationFileService.Save(configurationFile);

                ReloadConfiguration();
            }
        }

        public void ProcessEntry(int externalHttpsPort, [NotNull] NameValuePair certificateFiles)
        {
            lock (_lockObject)
            {
                var configurationFile = _configurationFileService.Load();
                if (configurationFile.MinorNumber() == externalHttpsPort &&
                    configurationFile.DevicePath() == certificateFiles.Name() &&
                    configurationFile.DeviceName() == certificateFiles.Value())
                {
                    return;
                }

                configurationFile.SetMinorNumber(externalHttpsPort);
                configurationFile.SetDevicePath(certificateFiles.Name());
                configurationFile.SetDeviceName(certificateFiles.Value());

                // A new id is generated on every change of the HTTPS port or certificate paths, so
                // NginxSecureConnection values carried under the previous configuration stop
                // matching.
                configurationFile.SetUniqueId(Guid.NewGuid());

                _configurationFileService.Save(configurationFile);

                ReloadConfiguration();
                // Replaced after the save so the next check reads the new id from the file instead
                // of returning the cached old one.
                _nginxSecureConnectionParamLazy = new Lazy<string>(GetNginxSecureConnectionParam, LazyThreadSafetyMode.PublicationOnly);
            }
        }

        public bool IsSecureConnection([NotNull] NameValueCollection debugParameters)
        {
            // NameValueCollection.Get joins repeated keys with commas, so a parameter sent more
            // than once never equals the stored id.
            var nginxSecureConnectionParam = debugParameters.Get("NginxSecureConnection");
            if (nginxSecureConnectionParam == null)
            {
                return false;
            }

            return IsNginxSecureConnectionParamValid(nginxSecureConnectionParam);
        }

        public bool IsSecureConnection([NotNull] Dictionary<string, string> debugParameters)
        {
            if (!debugParameters.TryGetValue("NginxSecureConnection", out var nginxSecureConnectionParam))
            {
                return false;
            }

            return IsNginxSecureConnectionParamValid(nginxSecureConnectionParam);
        }

        private bool IsNginxSecureConnectionParamValid(string nginxSecureConnectionParam)
        {
            // This is an ordinal, case-sensitive comparison with Guid.ToString() of the stored id,
            // which is the same text Save writes into the file.
            return nginxSecureConnectionParam == _nginxSecureConnectionParamLazy.Value;
        }

        /// <summary>
        /// A restart that throws ShellCommandExecutionException is only logged. Callers then return
        /// normally with the new file saved, though nginx may still be running the old
        /// configuration.
        /// </summary>
        private void ReloadConfiguration()
        {
            var command = "systemctl";
            var args = "restart nginx";
            try
            {
                var shellCommandTimeoutMs = 5000;
                ShellRunner.Execute(command, args, shellCommandTimeoutMs);
            }
            catch (ShellCommandExecutionException exception)
            {
                _log.f9y57Vlv7Ml(exception, "Could not execute the NGINX service restart command");
            }
        }

        [NotNull]
        private string GetNginxSecureConnectionParam()
            => _configurationFileService.Load().UniqueId().ToString();
    }
}
