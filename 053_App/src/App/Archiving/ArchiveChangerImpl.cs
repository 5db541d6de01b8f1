/*
 * Lets archive playback run across the ranges an IArchiveSource reports. The factory hands out
 * ArchiveSourceFramesReceiver objects, and each one wraps a FrameStreamController built on the
 * inner factory. The controller creates the real per-range receivers and passes their frames back
 * through OnFrameAvailable to the FrameSender. The fragment provider describes the same ranges as
 * video fragments tied to the requested source id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.Util;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
    internal class OriginalFragmentsProvider : FragmentProviderBase
    {
        private readonly IArchiveSource archiveSource;

        public OriginalFragmentsProvider(IArchiveSource archiveSource)
        {
            this.archiveSource = archiveSource;
        }

        /// <summary>
        /// Builds one video fragment per range from GetAllData, in that order. Each fragment gets a
        /// new Guid, and its begin and end links pair sourceId with the range's BeginFrame and
        /// EndFrame; an empty source gives an empty list.
        /// </summary>
        public List<VideoFragment> GetOriginalFragments(Guid sourceId, DateTime begin, DateTime end, int channelId, AuthInfo authInfo)
        {
            var fragments = new List<VideoFragment>();
            foreach (var range in archiveSource.GetAllData())
            {
                fragments.Add(new VideoFragment(Guid.NewGuid(),
                    new FrameLink(sourceId, range.BeginFrame, null),
                    new FrameLink(sourceId, range.EndFrame, null),
                    FragmentTypes.Video));
            }
            return fragments;
        }
    }

    internal class ArchiveSourceFramesReceiver : ArchiveFramesReceiverBase
    {
        private readonly FrameStreamController streamController;

        public ArchiveSourceFramesReceiver(IArchiveSource archiveSource, IArchiveFramesReceiverFactory receiverFactory,
            ArchiveFramesReceiverParams receiverParams, FrameSender sender, int channelId,
            User user = null, ServerUrls serverUrls = null)
            : base(receiverParams, sender, channelId)
        {
            streamController = new FrameStreamController(receiverFactory, archiveSource, user, serverUrls, channelId);
            // The handler is attached before Start, so it is already in place when the first inner
            // receiver delivers frames.
            streamController.AddFrameHandler(OnFrameAvailable);
        }

        public override void Stop()
        {
            // Stopping the controller first also clears its handlers, so frames that arrive late
            // are not forwarded while base.Stop shuts the sender down.
            streamController.StopReceiver();
            streamController.RemoveFrameHandler(OnFrameAvailable);
            base.Stop();
        }

        protected override void ProcessParameters(ThreadArgs args)
        {
            // Playback starts here rather than in the constructor; a parameter of any other type
            // makes the cast throw InvalidCastException.
            var receiverParams = (ArchiveFramesReceiverParams)args.Parameter;
            streamController.Start(receiverParams);
        }

        private void OnFrameAvailable(ArchiveFrame frame)
        {
            // Blocks the calling thread in 10 ms steps until the sender has room, which holds the
            // inner receiver back instead of dropping frames; if the sender stops in the meantime,
            // the frame is discarded.
            while (!frameSender.IsStopped() && !frameSender.CanSend())
            {
                Thread.Sleep(10);
            }
            if (!frameSender.IsStopped())
            {
                frameSender.Send(frame);
            }
        }
    }

    internal class ArchiveSourceReceiverFactory : IArchiveFramesReceiverFactory, IArchiveServerLocator
    {
        private readonly IArchiveSource archiveSource;
        private readonly IArchiveFramesReceiverFactory innerFactory;

        public ArchiveSourceReceiverFactory(IArchiveSource archiveSource, IArchiveFramesReceiverFactory innerFactory)
        {
            this.archiveSource = archiveSource;
            this.innerFactory = innerFactory;
        }

        public ArchiveFramesReceiverBase CreateReceiver(ArchiveFramesReceiverParams receiverParams, FrameSender sender,
            int channelId, User user = null, ServerUrls serverUrls = null)
        {
            return new ArchiveSourceFramesReceiver(archiveSource, innerFactory, receiverParams, sender, channelId, user, serverUrls);
        }

        public FragmentProviderBase CreateFragmentProvider(AuthInfo authInfo)
        {
            return new OriginalFragmentsProvider(archiveSource);
        }
    }
}
