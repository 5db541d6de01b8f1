/*
 * Declares what a command handler can reach while it runs: the index converter, person store,
 * storage, index updater, cancellation and processing-enabled flags, and an instance id.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;

    internal interface IFaceCommandContext
    {
        IFaceIndexMapper GetIndexConverter();

        IFaceIndex GetPersonStore();

        IFaceDataStore GetStorage();

        IVisitorReportBuilder GetCache();

        FaceIndexProcessor GetIndexUpdater();

        bool IsCancellationRequested();

        FaceRecognition.Settings.ChannelSettings GetLogger();

        Guid GetInstanceId();

        bool IsProcessingEnabled();
    }
}
