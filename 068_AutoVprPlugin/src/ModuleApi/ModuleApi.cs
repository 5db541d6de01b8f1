using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AutoVPRSPlugin;
using CommonTools.DataQueue;
using Gardalor.RealTimeFrameProviding;
using MelteRo.Providing;
using PlateRecognition.Commands;
using Transport;

// The analysis-module host API the plate module is written against (no other part defines it), written
// from its callers in this part. The module sits on the server's analyst contract (RealTimeFrameProviderPlugin),
// so the server's analyst feeder starts it per channel; frames with pixels come in through ProcessFrame(VideoStream, ...).
namespace ModuleApi
{
    /// <summary>
    /// Base of a per-channel analysis module: the host starts it with the channel's settings, feeds it
    /// frames, and takes the events it queues in OutputQueue or raises through EventCallback.
    /// </summary>
    internal abstract class AnalysisModuleBase : RealTimeFrameProviderPlugin
    {
        /// <summary>
        /// Pixel formats the module API offers (the plate module asks for RGB24).
        /// </summary>
        public enum VAPixelFormat
        {
            VA_PIXEL_FORMAT_RGB24 = 0,
            VA_PIXEL_FORMAT_BGR24 = 1,
            VA_PIXEL_FORMAT_GRAY = 2
        }

        /// <summary>
        /// Where the module runs: on a server of its own, or behind a host whose plug-in API has checked the licence already.
        /// </summary>
        public enum ServerRole
        {
            Server = 0,
            ServerWithGardalorPluginApi = 1
        }

        /// <summary>
        /// Native recognisers are opened one at a time across modules.
        /// </summary>
        public static readonly object SyncRoot = new object();

        public const int OutputQueueSize = 100;

        protected DataQueue<PlateRecognizedEvent> OutputQueue = new DataQueue<PlateRecognizedEvent>(OutputQueueSize);

        public Action<RawEvent, bool> EventCallback;

        private ServerRole serverRole;

        protected AnalysisModuleBase()
        {
            EventCallback = (rawEvent, alarm) => EventProduced?.Invoke(rawEvent, alarm);
        }

        public ChannelSettings CurrentSettings { get; set; }

        public Guid ChannelId { get; private set; }

        /// <summary>
        /// Set once the module asked the host to stop feeding it.
        /// </summary>
        public bool IsStopped { get; private set; }

        public virtual void Start(Guid channelGuid, ModuleInitParams initParams, ProgressCounter progressCounter)
        {
            ChannelId = channelGuid;
            IsStopped = false;
            serverRole = initParams?.Role ?? ServerRole.Server;
            CurrentSettings = initParams?.Settings ?? CurrentSettings ?? ChannelSettings.GetDefaultSettings();
        }

        public abstract void ProcessFrame(VideoStream stream, VideoFrame frame, FrameContext context);

        public abstract VAPixelFormat GetPixelFormat();

        public abstract TimeSpan GetFrameInterval();

        public abstract ParameterSet ProcessRequest(Guid channelGuid, RequestContext context, ParameterSet value);

        protected abstract Guid GetPluginGuid();

        public abstract object GetSettings();

        public abstract void LoadSettings(byte[] data);

        public abstract byte[] SaveSettings();

        protected abstract void ImportSettings(ImportSettingsCommand command);

        public abstract ParameterSet LoadFeature(string filePath, ParameterSet distortVpWrapper, CameraContext context);

        public abstract string GetFeatureKey(ParameterSet vpCameraDistortionParameters, CameraContext context);

        /// <summary>
        /// The host's command path: a settings import is handed to the module.
        /// </summary>
        public void HandleCommand(object command)
        {
            if (command is ImportSettingsCommand import)
                ImportSettings(import);
        }

        protected ServerRole GetServerRole() => serverRole;

        /// <summary>
        /// The module gives up: the host feeds it no more frames.
        /// </summary>
        protected void StopProcessing()
        {
            IsStopped = true;
        }

        /// <summary>
        /// Feeds one frame and hands the events the module queued to the host.
        /// </summary>
        public void Feed(VideoStream stream, VideoFrame frame)
        {
            if (IsStopped)
                return;
            ProcessFrame(stream, frame, new FrameContext());
            PlateRecognizedEvent plateEvent;
            while ((plateEvent = OutputQueue.Dequeue(0)) != null)
                EventCallback(plateEvent, false);
        }

        public override void Dispose()
        {
            OutputQueue.Dispose();
        }

        // The server's analyst contract.
        public override bool IsAsynchronous() => false;

        public override void StartSession(Guid provider, EventsDeclaration e, DataProvidingStartingParameters p)
        {
            var settings = p.Parameters.Settings;
            Start(p.Parameters.ChannelId, settings as ModuleInitParams ?? new ModuleInitParams(settings as ChannelSettings), new ProgressCounter());
        }

        /// <summary>
        /// The server's frames reach analysts without pixels: the module gets an empty frame of the channel.
        /// </summary>
        public override void ProcessFrame(FrameEvent frameEvent, FrameData frame, ProducedEvents producedEvents)
        {
            Feed(new VideoStream(frameEvent.ChannelId, 0, 0, 0, frameEvent.GetTime()), new VideoFrame(null));
        }

        public override OutputData PassThroughOutput(Guid frameProvider, DataObtainingParameters data, OutputData outputData) => outputData;
    }

    /// <summary>
    /// What the host starts a module with: the channel's settings and the server's role.
    /// </summary>
    internal class ModuleInitParams
    {
        public ModuleInitParams(ChannelSettings settings, AnalysisModuleBase.ServerRole role = AnalysisModuleBase.ServerRole.Server)
        {
            Settings = settings;
            Role = role;
        }

        public ChannelSettings Settings { get; }

        public AnalysisModuleBase.ServerRole Role { get; }
    }

    internal class ProgressCounter
    {
    }

    /// <summary>
    /// Named values passed with module requests and camera features.
    /// </summary>
    internal class ParameterSet : Dictionary<string, string>
    {
        public ParameterSet()
        {
        }

        public ParameterSet(IDictionary<string, string> values) : base(values)
        {
        }
    }

    internal class RequestContext
    {
    }

    internal class CameraContext
    {
        public CameraContext(Guid channelId)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    internal class InterfaceNameAttribute : Attribute
    {
        public InterfaceNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Transport
{
    /// <summary>
    /// The stream a frame belongs to: channel, picture size, row stride and the frame's time.
    /// </summary>
    internal class VideoStream
    {
        private readonly Guid channelId;
        private readonly int width;
        private readonly int height;
        private readonly int stride;
        private readonly DateTime timestamp;

        public VideoStream(Guid channelId, int width, int height, int stride, DateTime timestamp)
        {
            this.channelId = channelId;
            this.width = width;
            this.height = height;
            this.stride = stride;
            this.timestamp = timestamp;
        }

        public Guid GetChannelId() => channelId;

        public int GetWidth() => width;

        public int GetHeight() => height;

        public int GetStride() => stride;

        public DateTime GetTimestamp() => timestamp;
    }

    /// <summary>
    /// A frame's pixels (null for a frame without picture).
    /// </summary>
    internal class VideoFrame
    {
        public VideoFrame(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }

    internal class FrameContext
    {
    }
}
