using System;
using System.Collections.Generic;
using System.Windows;
using PluginContracts;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// One frame of a channel as its analysts get it: the time, the decoded picture (24-bit BGR;
    /// null when the frame was not decoded) and the boxes of its detected objects (normalised 0..1).
    /// </summary>
    public class ChannelAnalysisFrame
    {
        public ChannelAnalysisFrame(Guid channelId, DateTime time, ImageFrame image, IReadOnlyList<Rect> objects)
        {
            ChannelId = channelId;
            Time = time;
            Image = image;
            Objects = objects ?? new Rect[0];
        }

        public Guid ChannelId { get; }

        public DateTime Time { get; }

        public ImageFrame Image { get; }

        public IReadOnlyList<Rect> Objects { get; }

        /// <summary>
        /// The frame processor's results on its grid (the cells analysed and the regions found);
        /// null when no frame processor ran on the frame.
        /// </summary>
        public FrameProcessor Processor { get; set; }
    }

    /// <summary>
    /// One analyst running on one channel.
    /// </summary>
    public interface IAnalystSession : IDisposable
    {
        /// <summary>
        /// Whether the analyst takes its frames on its own thread (through an analyser queue).
        /// </summary>
        bool IsAsynchronous { get; }

        void OnFrame(ChannelAnalysisFrame frame);
    }

    /// <summary>
    /// The analysts of one base class, as plug-ins register them: starts one on a channel with
    /// its settings, its events going to the sink.
    /// </summary>
    public interface IAnalystKind
    {
        bool Takes(Type analystType);

        IAnalystSession Start(Type analystType, AnalystChannelSetting setting, PluginEventSink sink, PluginRegistry registry);
    }
}
