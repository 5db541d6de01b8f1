using System;
using AnalyseTools.Entities;
using MotionMap = Gardalor.Common.FrameMetadata;

namespace DetectionTrackingBaseAnalyst
{
    // What the server hands a picture analyst of the detection and tracking plug-in (075) and
    // what it gets back.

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
}
