using System;
using System.Collections.Generic;
using AnalyseTools.Entities;
using AppServices;
using CommonTools.DetectionAndTracking;
using PluginContracts;
using Gardalor.Analysis;
using MotionMap = Gardalor.Common.FrameMetadata;

namespace DetectionTrackingBaseAnalyst
{
    // The host contract the server names (BaseVideoAnalyst, IVideoAnalystBaseData, IPluginAnalystToolSet,
    // PluginEnvironment, ImageData, IImageResizer) is in 029; the motion-detection zones are 029's MDZoneDef.

    public interface IDetectionAndTrackingAnalyst
    {
        DetectionAndTrackingOptions Options { get; }

        float[] GetPersonIndex(ImageData image);

        float[] GetVehicleIndex(ImageData image);

        IReadOnlyList<ObjectColor> GetPersonColors(ImageData image);

        Tuple<ObjectColor, VehicleCategories> GetVehicleAttribs(ImageData image, VehicleCategories initialCategoryGuess);

        IReadOnlyList<BoundingBox> DetectObjects(ImageData fullFrame);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginGUINameAttribute : Attribute
    {
        public PluginGUINameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface IMcLogger
    {
        void LogException(Exception exception, string message);

        void LogError(string message);

        void LogInfo(string message);
    }

    public interface IPluginAppInfo
    {
        string Version { get; }
    }

    public interface ILogManager
    {
        IMcLogger GetLogger(string name);

        void CreateLogger(string name, string pattern);
    }

    /// <summary>
    /// Logging and application facts for the plug-in, from the server's log (AppServices.Logger).
    /// </summary>
    public static class PluginHostServices
    {
        public static ILogManager GetLogManager(this IPluginRegistrar host) => new LogManager();

        public static IPluginAppInfo GetAppInfo(this IPluginRegistrar host) => new AppInfo(host.GetType().Assembly.GetName().Version.ToString());

        private sealed class LogManager : ILogManager
        {
            public IMcLogger GetLogger(string name) => new McLogger(Logger.GetLogger(name));

            public void CreateLogger(string name, string pattern) => Logger.AddFileLogger(name, pattern);
        }

        private sealed class McLogger : IMcLogger
        {
            private readonly Abstractions.ComponentLogger logger;

            public McLogger(Abstractions.ComponentLogger logger)
            {
                this.logger = logger;
            }

            public void LogException(Exception exception, string message) => logger.Error(exception, message);

            public void LogError(string message) => logger.Error(message);

            public void LogInfo(string message) => logger.Info(message);
        }

        private sealed class AppInfo : IPluginAppInfo
        {
            public AppInfo(string version)
            {
                Version = version;
            }

            public string Version { get; }
        }
    }
}
