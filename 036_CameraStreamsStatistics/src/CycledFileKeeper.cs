using System;
using System.IO;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Imaging;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Reads an object the server keeps in a file with rotating copies (file, file.1, file.2, binary
    /// serialized, as 010's config storage writes its backup): the newest copy that can be read.
    /// With the cache on, reads after the first come from memory.
    /// </summary>
    internal class CycledFileKeeper<T>
    {
        private const int Copies = 3;
        private readonly string _path;
        private readonly LogChannel _logger;
        private readonly bool _useCache;
        private readonly object _sync = new object();
        private bool _cached;
        private T _cache;

        public CycledFileKeeper(string path, LogChannel logger, bool useCache, bool reserved)
        {
            _path = path;
            _logger = logger;
            _useCache = useCache;
        }

        public bool TryGetData(out T data)
        {
            lock (_sync)
            {
                if (_useCache && _cached)
                {
                    data = _cache;
                    return true;
                }
                for (var n = 0; n < Copies; n++)
                {
                    var path = n == 0 ? _path : _path + "." + n;
                    if (!File.Exists(path))
                        continue;
                    try
                    {
                        data = (T)Gardalor.Util.SerializationHelper.Deserialize(File.ReadAllBytes(path));
                        _cache = data;
                        _cached = _useCache;
                        return true;
                    }
                    catch (Exception e)
                    {
                        _logger?.Error(e, "Could not read " + path);
                    }
                }
                data = default(T);
                return false;
            }
        }
    }

    /// <summary>The server's data folder: GARDALOR_DATA, else Gardalor under the common application data folder.</summary>
    public static class PathProvider
    {
        public static string GetDataFolder()
        {
            var folder = Environment.GetEnvironmentVariable("GARDALOR_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Gardalor");
            return folder;
        }

        /// <summary>
        /// This server's Config folder (its ServerSettings.xml, SingleServerConfig.xml): the data folder's when it has
        /// one, else the server program's (029 ServerPaths: the gateway runs from the server's folder, whose data
        /// folder, 010's, holds the config backup and no Config).
        /// </summary>
        public static string GetConfigFolder()
        {
            var folder = Path.Combine(GetDataFolder(), "Config");
            return Directory.Exists(folder) ? folder : AppServices.ServerPaths.GetConfigDirectory();
        }
    }

    /// <summary>The gateway's texts for refused requests.</summary>
    public static class Language
    {
        public static class ErrorMessages
        {
            private static string T(string key) => Localization.LocalizationStore.GetInstance().GetString("Gateway.Errors." + key);

            public static string IncorrectLoginOrPassword() => T("IncorrectLoginOrPassword");
            public static string AccessDenied() => T("AccessDenied");
            public static string LicenseError() => T("LicenseError");
        }
    }

    /// <summary>
    /// The gateway's reader of this server's stored settings (029's file reader), which also keeps its server
    /// settings (IServerSettingsSource, read through 029's TryGetServerSettings): Config/ServerSettings.xml in
    /// the data folder, XML, or null.
    /// </summary>
    public class GatewaySingleServerConfigReader : SingleServerConfigReader, IServerSettingsSource
    {
        /// <summary>This server's stored config in its Config folder (SingleServerConfig.xml).</summary>
        public GatewaySingleServerConfigReader() : base(Path.Combine(PathProvider.GetConfigFolder(), FileName))
        {
        }

        public ServerSettings TryGetServerSettings()
        {
            var path = Path.Combine(PathProvider.GetConfigFolder(), "ServerSettings.xml");
            if (!File.Exists(path))
                return null;
            try
            {
                using (var stream = File.OpenRead(path))
                    return (ServerSettings)new System.Xml.Serialization.XmlSerializer(typeof(ServerSettings)).Deserialize(stream);
            }
            catch (Exception e)
            {
                Log.Error(e, "Could not read " + path);
                return null;
            }
        }
    }
}

namespace CameraStreamsStatistics
{
    /// <summary>What this program is called: the name its host runs under.</summary>
    public static class ApplicationInfo
    {
        public static string Name
        {
            get
            {
                var host = AppServices.ServiceHostFactory.GetInstance();
                return host != null ? host.GetService().GetName() : System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            }
        }
    }

    /// <summary>The channel a gateway request is about, as the gateway asks it of any processor (055's own is protected).</summary>
    public static class RequestProcessorBaseExtensions
    {
        /// <summary>The channelid query parameter, or Guid.Empty.</summary>
        public static Guid GetChannelId(this ServerCore.RequestProcessorBase processor)
        {
            Guid channelId;
            var request = processor.GetRequest();
            return request != null && Guid.TryParse(request.Params["channelid"], out channelId) ? channelId : Guid.Empty;
        }
    }
}

namespace Gardalor.ClientServer
{
    /// <summary>The common config could not be had from the server.</summary>
    public class ConfigProviderException : GardalorException
    {
        public ConfigProviderException(string message) : base(message)
        {
        }
    }
}
