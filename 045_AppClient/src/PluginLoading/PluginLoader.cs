extern alias a010;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using PluginContracts;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Loads the plug-in assemblies of the plug-ins folder, finds their descriptor classes and
    /// initialises each one with the server's registry.
    /// </summary>
    public class PluginLoader
    {
        /// <summary>
        /// The appSettings key naming the plug-ins folder; a relative path is taken from the
        /// server's own folder.
        /// </summary>
        public const string PluginsFolderSetting = "PluginsFolder";

        public const string DefaultPluginsFolder = "Plugins";

        private readonly PluginRegistry _registry;
        private readonly Action<string> _log;

        public PluginLoader(PluginRegistry registry, Action<string> log)
        {
            _registry = registry;
            _log = log;
        }

        /// <summary>The device types of the driver plug-ins, with their speaker's codec, into the request layer's catalogue (055 sendsound).</summary>
        internal static void PublishDeviceTypes()
        {
            foreach (var deviceType in Gardalor.IpDevices.DeviceTypeRegistry.GetWrapper().PluginsMap.Values.ToList())
            {
                ServerCore.AnalyticsQueryCatalog.GetInstance().DeviceTypes[deviceType.DevTypeId] =
                    new Logging.DeviceTypeDescriptor(deviceType.DevTypeId, deviceType.OutputSoundCodec);
                // each driver's device type is one camera model of its maker (055 `cameras`, the REST channel settings)
                ServerCore.AnalyticsQueryCatalog.GetInstance().Models[deviceType.DevTypeId] = new Dictionary<Guid, Gardalor.Config.CameraModelDescriptor>
                {
                    [deviceType.DevTypeId] = new Gardalor.Config.CameraModelDescriptor { Id = deviceType.DevTypeId, Name = deviceType.PluginName + " " + deviceType.DevTypeId, Manufacturer = deviceType.PluginName }
                };
            }
            // and to the config storage's device catalogue (010), which the REST configuration checks a channel's model against
            foreach (var deviceType in Gardalor.IpDevices.DeviceTypeRegistry.GetWrapper().PluginsMap.Values.ToList())
                a010::AppEnvironment.AnalystRegistry.GetEventRegistry().AddModel(new a010::Gardalor.Config.DeviceModelInfo
                {
                    Id = deviceType.DevTypeId, Name = deviceType.PluginName + " " + deviceType.DevTypeId, ManufacturerName = deviceType.PluginName,
                    Streams = (deviceType.Flags & Gardalor.IpDevices.Registration.DevType_Capabilities.SupportsAlternativeVideoStream) != 0
                        ? new List<Gardalor.StreamTypes> { Gardalor.StreamTypes.Main, Gardalor.StreamTypes.Alternative } : new List<Gardalor.StreamTypes> { Gardalor.StreamTypes.Main },
                    VideoFormats = { [Gardalor.StreamTypes.Main] = deviceType.Formats.ToList() }
                });
        }

        public static string GetPluginsFolder()
        {
            return GetPluginsFolder(ConfigurationManager.AppSettings[PluginsFolderSetting]);
        }

        public static string GetPluginsFolder(string setting)
        {
            var folder = string.IsNullOrWhiteSpace(setting) ? DefaultPluginsFolder : setting;
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder));
        }

        public List<LoadedPlugin> LoadFolder(string folder)
        {
            var loaded = new List<LoadedPlugin>();
            if (!Directory.Exists(folder))
            {
                _log($"Plug-ins folder {folder} does not exist; no plug-ins loaded");
                return loaded;
            }

            foreach (var file in Directory.GetFiles(folder, "*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    // A native library beside the plug-ins.
                    continue;
                }
                catch (Exception e)
                {
                    _log($"Plug-in assembly {file} not loaded: {e.Message}");
                    continue;
                }

                List<Type> descriptors;
                try
                {
                    // Camera driver plug-ins (the kit's IPlugin) go to the device-type registry of the real-time core.
                    Gardalor.IpDevices.DeviceTypeRegistry.GetWrapper().AddDrivers(assembly, _log);
                    PublishDeviceTypes();
                    descriptors = GetLoadableTypes(assembly).Where(IsDescriptor).ToList();
                }
                catch (Exception e)
                {
                    // A type the assembly needs from a library that is not there.
                    _log($"Plug-in assembly {file} not loaded: {e.Message}");
                    continue;
                }

                foreach (var type in descriptors)
                {
                    try
                    {
                        var descriptor = (IPluginDescriptor)Activator.CreateInstance(type, true);
                        var plugin = _registry.Add(descriptor);
                        loaded.Add(plugin);
                        // and to the request layer's plug-in catalogue (055's plug-in info request)
                        ServerCore.AnalyticsQueryCatalog.GetInstance().PluginsInfo[plugin.Id] = plugin;
                        _log($"Plug-in registered: {plugin}");
                    }
                    catch (Exception e)
                    {
                        var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                        _log($"Plug-in {type.FullName} from {Path.GetFileName(file)} not registered: {error.Message}");
                    }
                }
            }

            return loaded;
        }

        private static bool IsDescriptor(Type type)
        {
            return type.IsClass && !type.IsAbstract && typeof(IPluginDescriptor).IsAssignableFrom(type);
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
