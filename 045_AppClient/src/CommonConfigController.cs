/*
 * Holds the current common configuration in memory and applies new ones to this server.
 * SetCommonConfig takes ConfigLockHelper's synchronization and checks the license for this server.
 * It then lets CommonConfigChanging subscribers cancel, writes the config through the server
 * config writer, swaps it in, and raises either the critical event or the normal changed event.
 * OnConfigChanged and OnConfigChangedCritical reload the config from the single-server reader
 * instead. IsRestartRequired picks the critical path when the replication schedule changes or the
 * configured ports differ from the running ones. m_lock guards m_config and is also offered to
 * callers through SynchronizedBlock.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Abstractions;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using AppServices;
using ConfigStorage;

namespace App.Client
{
    /// <summary>
    /// Manages the configuration for server
    /// </summary>
    [SuppressMessage("ReSharper", "CoVariantArrayConversion")]
    internal class CommonConfigController : ICommonConfigController, ICommonConfigReader, IServerHost
    {
        /// <summary>
        /// Raised when the new config can take effect only after a server restart.
        /// </summary>
        public event Action ConfigOnServerChangedCritical;
        public event Action ConfigOnServerChanged;
        /// <summary>
        /// Raised before a config is written; a handler can set CancelChange to stop the apply.
        /// </summary>
        public event Action<CommonConfigChangingEventArgs> CommonConfigChanging;

        /// <summary>
        /// False until a config has been set or reloaded, and false again after a null config is
        /// set.
        /// </summary>
        public bool ConfigExists => m_config != null;

        private readonly object m_lock = new object();
        private readonly ComponentLogger m_applyLog;
        private readonly IServerConfigWriter m_serverConfigWriter;
        private readonly ISingleServerConfigReader m_singleServerConfigReader;
        private readonly ExternalServices m_externalServices;
        private readonly ComponentLogger m_storageLog;

        private CommonConfig m_config = null;

        public CommonConfigController(IServerConfigWriter serverConfigWriter,
            ISingleServerConfigReader singleServerConfigReader, ExternalServices externalServices, UpdateConfig updateConfig)
        {
            if (serverConfigWriter == null)
            {
                throw new ArgumentNullException(nameof(serverConfigWriter));
            }

            if (singleServerConfigReader == null)
            {
                throw new ArgumentNullException(nameof(singleServerConfigReader));
            }

            m_serverConfigWriter = serverConfigWriter;
            m_singleServerConfigReader = singleServerConfigReader;
            m_externalServices = externalServices;
            m_applyLog = Logger.GetLogger("ApplyConfigs");
            m_storageLog = Logger.GetLogger("ConfigStorage_Server");
        }

        /// <summary>
        /// Common configuration
        /// </summary>
        /// <exception cref="CommonConfigNotFoundException">throws if the configuration is unknown</exception>
        public CommonConfig GetCommonConfig()
        {
            // Throws when no config is held yet; the null check runs outside the lock.
            if (m_config == null)
            {
                throw new CommonConfigNotFoundException();
            }

            lock (m_lock)
            {
                return m_config;
            }
        }

        /// <summary>
        /// Applies the assigned common configuration to the server
        /// </summary>
        public void SetCommonConfig(CommonConfig config)
        {
            // Used here for the license check and the log; IsRestartRequired gets the server id
            // from m_externalServices instead.
            var serverId = ConfigLockHelper.GetServerId();

            ConfigLockHelper.TakeOverSynchronization();
            // On this path the method returns before the try, so Release in the finally runs only
            // for calls that pass this check.
            if(!ConfigLockHelper.ShouldPerformSynchronization())
            {
                m_applyLog.Info("******** Error when installing a common configuration: Failed to block.**************");
                return;
            }

            try
            {
                lock (m_lock)
                {
                    // You can install an empty configuration to control the settings of the license
                    if (config != null && ConfigExists)
                    {
                        var errors = LicenseCheckHelper.GetLicErrorsForServer(m_externalServices.GetLicense(), config, serverId);
                        if (errors.Any())
                        {
                            var errorsMessage = String.Join(";\r\n", errors);
                            throw new Exception($"The configuration cannot be applied, otherwise licensing will be impaired: {errorsMessage}");
                        }
                    }
                }

                // The args carry the current and the new config. A cancel returns inside the try,
                // so the finally still releases the synchronization.
                var eventArgs = new CommonConfigChangingEventArgs(m_config, config);
                CommonConfigChanging?.Invoke(eventArgs);
                if (eventArgs.CancelChange)
                {
                    return;
                }

                ThreadUtils.SleepSmart(100);

                bool changed;
                // Captured before the write so the restart decision compares against the config
                // that was in force.
                var oldConfig = m_config;

                lock (m_lock)
                {
                    // A null config is also wrapped and written.
                    var singleServerConfig = new SingleServerConfig(config);
                    m_serverConfigWriter.WriteConfig(singleServerConfig);

                    if (config != null)
                    {
                        m_storageLog.Info(
                            $"save config At SERVER. revId: {singleServerConfig.Config.RevId}, port in config: {config.GetServer(serverId).Port}");
                        // For the first config oldConfig is null, so this yields false and the
                        // normal changed event is raised.
                        changed = IsRestartRequired(oldConfig, config);
                    }
                    else
                    {
                        // Clearing an existing config counts as a change that needs a restart;
                        // clearing when none exists does not.
                        changed = m_config != null;
                    }

                    // Swapped only after WriteConfig returns, so if the write throws, the old
                    // config stays and no event is raised.
                    m_config = config;
                }

                // Events are raised after the lock is released, so their handlers do not run while
                // m_lock is held.
                NotifyAboutChanges(changed);
            }
            catch (Exception exception)
            {
                m_applyLog.Error(exception, "An error occurred when applying the configuration.");
            }
            finally
            {
                ConfigLockHelper.Release();
            }
        }

        /// <summary>
        /// The configuration was changed during operation, but new configuration can be applied only during restart
        /// </summary>
        public void OnConfigChangedCritical()
        {
            var singleServerConfig = m_singleServerConfigReader.TryGetSingleServerConfig();
            // Replaces the config without any restart check and always raises the critical event.
            m_config = singleServerConfig.Config;
            ConfigOnServerChangedCritical?.Invoke();
        }

        /// <summary>
        /// The configuration was changed during operation
        /// </summary>
        public void OnConfigChanged()
        {
            var singleServerConfig = m_singleServerConfigReader.TryGetSingleServerConfig();

            // The comparison must run before m_config is overwritten, or the old config would be
            // lost.
            var changed = IsRestartRequired(m_config, singleServerConfig.Config);
            m_config = singleServerConfig.Config;

            NotifyAboutChanges(changed);
        }

        public void SynchronizedBlock(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            lock (m_lock)
            {
                // Runs under the same lock that guards reads and swaps of m_config, so the action
                // sees a config that is not replaced meanwhile.
                action();
            }
        }

        /// <summary>
        /// Checks if the server needs to be restarted when the configurations are changed
        /// </summary> 
        private bool IsRestartRequired(CommonConfig configOld, CommonConfig configNew)
        {
            // During the first installation of the configuration, the server has not been restarted
            if (configOld == null)
            {
                return false;
            }

            var serverId = m_externalServices.GetServerId();
            var startupParameters = m_externalServices.GetServerInfo();
            var currentWorkingPort = startupParameters.GetPort();
            var currentWorkingSslPort = startupParameters.GetSslPort();

            var serverNew = configNew.GetServer(serverId);

            // Change of the replication schedule. The server is restarted.
            if (configOld.GetServer(serverId).IsReplicationServer
                && configNew.GetServer(serverId).IsReplicationServer
                && !EqualityHelper.AreObjectsTheSame(configOld.GetServer(serverId).ReplicationSheduler, configNew.GetServer(serverId).ReplicationSheduler))
            {
                return true;
            }
            
            // Ports are compared with the running server, not with the old config. With the server
            // running on 8080, every config listing 8081 requires a restart until the server
            // restarts on 8081.
            if (currentWorkingPort != serverNew.ServerNetworkInfo.Port)
            {
                m_storageLog.Info($"server port: {currentWorkingPort}, port in config: {serverNew.ServerNetworkInfo.Port}, forceRestartServer!");
                return true;
            }
            
            if (currentWorkingSslPort != serverNew.ServerNetworkInfo.SslPort)
            {
                m_storageLog.Info($"ssl server port: {currentWorkingSslPort}, ssl port in config: {serverNew.ServerNetworkInfo.SslPort}, forceRestartServer!");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Notifies the receivers of the change or restart
        /// </summary>
        private void NotifyAboutChanges(bool needToRestart)
        {
            // Exactly one of the two events is raised per call.
            if (needToRestart)
            {
                ConfigOnServerChangedCritical?.Invoke();
            }
            else
            {
                ConfigOnServerChanged?.Invoke();
            }
        }
    }
}
