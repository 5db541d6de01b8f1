using System;
using System.Collections.Generic;
using AnalyseTools.Entities;
using AppServices;
using CommonTools.DetectionAndTracking;
using G4EFVDJVMq4VsLsUOiIq;
using Gardalor.Analysis;
using MotionMap = Gardalor.Common.FrameMetadata;

namespace DetectionTrackingBaseAnalyst
{
    // What the server hands a picture analyst of this plug-in and what it gets back.

    /// <summary>
    /// A per-channel analyst: Initialize once, then Process for every picture.
    /// </summary>
    public abstract class BaseVideoAnalyst : IDisposable
    {
        public abstract void Initialize(Guid channelId, IPluginAnalystToolSet analystToolSet, PluginEnvironment pluginEnvironment);

        public abstract IVideoAnalystBaseData Process(ImageData image, MotionMap motionMap, double fps);

        public virtual void Dispose()
        {
        }

        public virtual void LogProfileInfo(string logInfo)
        {
        }
    }

    /// <summary>
    /// Result of one picture.
    /// </summary>
    public interface IVideoAnalystBaseData
    {
    }

    public interface IPluginAnalystToolSet
    {
        IImageResizer ImageResizer { get; }
    }

    public class PluginEnvironment
    {
        public ChannelSettings channelSettings = new ChannelSettings();
        public PluginSettings pluginSettings = new PluginSettings();
    }

    public class ChannelSettings
    {
        public Gardalor.Config.ServerRole ServerRole;
        public List<MDZone> mdZones = new List<MDZone>();
    }

    public class PluginSettings
    {
        /// <summary>
        /// For this analyst: a List&lt;object&gt; of the dependent analysts' IDetectionAndTrackingSettings.
        /// </summary>
        public object channelSpecificSettings;
    }

    /// <summary>
    /// A motion-detection zone; the smallest object it accepts, relative to the picture.
    /// </summary>
    public class MDZone
    {
        public float MinObjWidth;
        public float MinObjHeight;
    }

    /// <summary>
    /// What an analyst that uses this one needs from it.
    /// </summary>
    public interface IDetectionAndTrackingSettings
    {
        DetectionAndTrackingOptions GetDetectionAndTrackingOptions { get; }
    }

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
        public static ILogManager GetLogManager(this wYpV9WJE9FfpD6VSlJtZ host) => new LogManager();

        public static IPluginAppInfo GetAppInfo(this wYpV9WJE9FfpD6VSlJtZ host) => new AppInfo(host.GetType().Assembly.GetName().Version.ToString());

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
