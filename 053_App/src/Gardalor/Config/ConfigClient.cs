extern alias a010;
using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using VideowallConfig = a010::Gardalor.ClientServer.Videowall.VideowallConfig;
using SingleUserConfigHash = a010::Gardalor.Config.ConfigHash.SingleUserConfigHash;

namespace Gardalor.Config
{
    /// <summary>
    /// Raised before the client's shared config is replaced; a handler may veto the change.
    /// </summary>
    public class CommonConfigChangingEventArgs : EventArgs
    {
        public CommonConfigChangingEventArgs(CommonConfig oldConfig, CommonConfig newConfig)
        {
            OldConfig = oldConfig;
            NewConfig = newConfig;
        }

        public CommonConfig OldConfig { get; }

        public CommonConfig NewConfig { get; }

        public bool CancelChange { get; set; }
    }

    /// <summary>The client has no shared config yet.</summary>
    public class CommonConfigNotFoundException : Exception
    {
        public CommonConfigNotFoundException() : base("The common config is not loaded.")
        {
        }
    }

    /// <summary>The config could not be read from the config provider.</summary>
    public class ConfigProviderException : Exception
    {
        public ConfigProviderException(string message) : base(message)
        {
        }
    }
}

namespace AppServices
{
    using Gardalor.Config;
    using Gardalor.ConfigProviding;

    /// <summary>Creates the config services of the client.</summary>
    public interface IConfigServiceFactory
    {
        ISingleUserConfigProvider GetSingleUserConfigProvider(ServerUrls serverUrls, Gardalor.AuthInfo authInfo);
    }

    /// <summary>
    /// The answer of the local config holder: timed out, or holding one config (or none).
    /// </summary>
    public class ConfigHolderResult
    {
        private readonly bool _timeout;
        private readonly CommonConfig _config;

        public ConfigHolderResult(bool timeout, CommonConfig config)
        {
            _timeout = timeout;
            _config = config;
        }

        public bool IsTimeout() => _timeout;

        public bool IsSingleConfigAvailable() => !_timeout && _config != null;

        public CommonConfig GetSingleConfig() => _config;
    }

    /// <summary>The client's config holder for cloud-joined systems.</summary>
    public interface ICloudConfigClient
    {
        ConfigHolderResult GetCommonConfigFromLocalHolder(ConfigRequestContext context);
    }
}

namespace Gardalor.ConfigProviding
{
    using Gardalor.Config;

    /// <summary>Why the client reads its config.</summary>
    public enum ClientsConfigPriority
    {
        normal,
        FromConfigSrv
    }

    /// <summary>Reads one user's config (its hash, plans and video-wall layout) from a config server.</summary>
    public interface ISingleUserConfigProvider
    {
        CommonConfig GetSingleUserConfig(ClientsConfigPriority pri = ClientsConfigPriority.normal);

        SingleUserConfigHash GetSingleUserConfigHash();

        void SaveVideowallConfig(VideowallConfig config);

        byte[] GetPlan(Guid planId);

        List<Guid> GetNonExistedPlans(List<Guid> plansIds);

        VideowallConfig GetVideowallConfig();
    }
}

namespace Gardalor.Config.ConfigHash
{
    /// <summary>The config hashes the client last saw, by config and user.</summary>
    public interface ISingleUserConfigHashCache
    {
        string GetConfigHash(Guid configId, Guid userId);

        void SaveConfigHash(string hash, Guid configId, Guid userId);
    }

    /// <summary>The client's copies of the user configs it loaded.</summary>
    public interface ISingleUserConfigCache
    {
        void SaveConfig(CommonConfig config);

        CommonConfig GetConfig(Guid configId, Guid userId);
    }
}
