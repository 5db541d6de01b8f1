using System;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// The server core as the archive sees it: the host (the video server) sets it up when it builds
    /// the archive.
    /// </summary>
    public interface IArchiveHostCore
    {
        void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber);
        void UnsubscribeEvents(Guid subscriberId);
        void PublishEvent(CoreEvent coreEvent);
        ServerSettings GetServerSettings();
        bool IsSimulationMode { get; }
        bool IsParticipationMode { get; }
        ArchiveInfo2 GetArchiveInfo();
    }

    /// <summary>
    /// The archive's link to the server core; with no core set (the archive on its own), events go
    /// nowhere and there are no server settings.
    /// </summary>
    public static class ArchiveTimeSourceProvider
    {
        private static IArchiveHostCore core;

        public static void SetCore(IArchiveHostCore hostCore)
        {
            core = hostCore;
        }

        public static bool IsAvailable() => core != null;

        public static IArchiveHostCore GetCore() => core;

        public static IArchiveHostCore GetInstance() => core;

        public static void PublishEvent(CoreEvent coreEvent)
        {
            core?.PublishEvent(coreEvent);
        }

        public static ServerSettings GetServerSettings() => core?.GetServerSettings();

        public static bool IsSimulationMode() => core != null && core.IsSimulationMode;

        public static bool IsParticipationMode() => core != null && core.IsParticipationMode;
    }
}
