extern alias a010;
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Common;
using Gardalor.Config;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The server's system configuration as the plug-ins read it (ISystemConfiguration, given to the
    /// analysts through their channel host): the channels and the plug-ins' stored settings of the
    /// common config the server runs with now, its plans. What no plug-in on the server asks for is not offered.
    /// </summary>
    public class ServerSystemConfiguration : ISystemConfiguration
    {
        private readonly ICommonConfigController _config;
        private readonly AppServices.IDatabasePasswordProvider _databasePassword;

        public ServerSystemConfiguration(ICommonConfigController config, AppServices.IDatabasePasswordProvider databasePassword = null)
        {
            _config = config;
            _databasePassword = databasePassword;
        }

        private CommonConfig Config => _config.GetCommonConfig();

        public bool ConfigExists => Config != null;

        public ICameraSettings FindChannel(Guid channelId) => Config?.ChannelsConfig?.SecChannels.FirstOrDefault(c => c.Id == channelId);

        public bool IsChannelExist(Guid channelId) => FindChannel(channelId) != null;

        public IEnumerable<ICameraSettings> GetChannels() => Config?.ChannelsConfig?.SecChannels ?? new List<SecChannel>();

        /// <summary>The plug-in's general settings the common config stores.</summary>
        public object FindGeneralPluginSettings(Guid pluginId) =>
            Config?.PluginSettings != null && Config.PluginSettings.TryGetValue(pluginId, out var bytes) ? Read(bytes) : null;

        /// <summary>The plug-in's general settings (First) and the channel's own settings for it (Second).</summary>
        public ContextPair GetFullPluginSettingsForChannel(Guid pluginId, Guid channelId)
        {
            var channel = FindChannel(channelId) as SecChannel;
            byte[] bytes = null;
            channel?.AnalystsSettings?.TryGetValue(pluginId, out bytes);
            return new ContextPair { First = FindGeneralPluginSettings(pluginId), Second = Read(bytes) };
        }

        private static object Read(byte[] bytes) => bytes == null ? null : Gardalor.Util.SerializationHelper.Deserialize(bytes);

        public ISecurityObject RootSecObjectDescription => throw NotOffered();

        public Guid GetServerIdByChannel(Guid channelId) => throw NotOffered();

        public string GetServerName(Guid serverId) => throw NotOffered();

        public Guid GetSystemIdByServer(Guid serverId) => throw NotOffered();

        public string GetSystemName(Guid systemId) => throw NotOffered();

        /// <summary>The server's channels (it serves every channel of its config).</summary>
        public IEnumerable<ICameraSettings> GetCurrentServerChannels() => GetChannels();

        /// <summary>The config's plans with their cameras (GetSource); a plan's picture is the config storage's file of its image id.</summary>
        public IEnumerable<IFloorPlan> GetPlans() => (Config?.Plans ?? new List<Gardalor.ConfigProviding.Plan>()).Select(p => new ConfigFloorPlan(p)).ToList();

        private class ConfigFloorPlan : IFloorPlan
        {
            private readonly Gardalor.ConfigProviding.Plan _plan;

            public ConfigFloorPlan(Gardalor.ConfigProviding.Plan plan) => _plan = plan;

            public Guid ImageId => _plan.ImageId;

            public string Name => _plan.Name;

            public string GetFullPathToImage() => System.IO.Path.Combine(a010::AnalystConfiguration.StoragePaths.PlansPath, _plan.ImageId.ToString());

            public object GetSource() => _plan;
        }

        public IEnumerable<ISecurityObject> GetSecObjects() => throw NotOffered();

        /// <summary>The server's database server: the archive's Firebird on this machine (port 3050) with the archive's password.</summary>
        public DatabaseConfig GetDatabaseConfig(ArchiveDatabaseType databaseType = ArchiveDatabaseType.Firebird)
        {
            string password = null;
            if (_databasePassword == null || !_databasePassword.TryGetPassword(out password))
                throw new InvalidOperationException("The server has no database password");
            return new DatabaseConfig("127.0.0.1", 3050, "SYSDBA", password);
        }

        private static NotSupportedException NotOffered() => new NotSupportedException("The server's system configuration offers the channels, the plans and the plug-ins' settings only");
    }
}
