using System;
using Gardalor.Action_;
using Gardalor.RealTimeFrameProviding;

namespace Capture
{
    /// <summary>
    /// Base of a raw-frame analyst: the server creates one per channel, sets EventProduced to its
    /// event flow, calls StartSession once, then ProcessFrame with each picture, its motion grid and
    /// its grid-size picture with mask.
    /// </summary>
    public abstract class PluginInstance : IDisposable
    {
        public GenerateEventDelegate EventProduced;

        public abstract bool ProcessesRawFrames { get; }

        public abstract bool RequiresFrameData { get; }

        public abstract TimeSpan ProcessingTimeout { get; }

        public abstract void StartSession(Guid channelId, ChnAnalyticParams chnAnaPar, IPluginInitParams initParams);

        public abstract void ProcessFrame(FrameHeader frame, MotionGrid motionGrid, FrameData frameData);

        public abstract OutputFrameDrawingData TransformResult(Guid channelId, SourceFrameData sourceFrameData, OutputFrameDrawingData outputFrameDrawingData);

        public abstract void Dispose();

        protected void SendEvent(RawEvent rawEvent, bool alarm)
        {
            EventProduced?.Invoke(rawEvent, alarm);
        }
    }

    /// <summary>
    /// The analyst's settings for the channel (DetectionSensorParams: the stored settings object).
    /// </summary>
    public class ChnAnalyticParams
    {
        public object DetectionSensorParams { get; set; }
    }

    public interface IPluginInitParams
    {
        ChnAnalyticParams AnalyticParams { get; }
    }

    public class PluginInitParams : IPluginInitParams
    {
        public PluginInitParams(ChnAnalyticParams analyticParams)
        {
            AnalyticParams = analyticParams;
        }

        public ChnAnalyticParams AnalyticParams { get; }
    }

    /// <summary>
    /// The picture a channel's output is drawn over.
    /// </summary>
    public class SourceFrameData
    {
        public FrameHeader Frame { get; set; }
    }

    /// <summary>
    /// What the analysts draw over a channel's output.
    /// </summary>
    public class OutputFrameDrawingData
    {
    }

    /// <summary>
    /// The text key of an analyst's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginNameAttribute : Attribute
    {
        public PluginNameAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>
    /// Marks an analyst whose calls the server may trace.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TraceableAttribute : Attribute
    {
    }
}
