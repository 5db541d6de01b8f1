/*
 * Bundles the dependencies that one command handler was configured with and hands them to
 * executors as IFaceCommandContext. Every field is set once in the constructor except isActive,
 * which the owning handler changes through SetActive on Start, Stop and Configure. The getters
 * return the stored references as they are, without null checks.
 */
using System;

namespace FaceStorage
{
    class FaceCommandExecutionContext : IFaceCommandContext
    {
        private readonly IFaceIndexMapper indexMapper;
        private readonly IFaceIndex faceIndex;
        private readonly IFaceDataStore dataStore;
        private readonly IVisitorReportBuilder visitorReportBuilder;
        private readonly FaceIndexProcessor indexProcessor;
        /// <summary>
        /// Starts false and becomes true only when the handler calls SetActive(true).
        /// </summary>
        private bool isActive;
        private readonly FaceRecognition.Settings.ChannelSettings commandOrigin;
        private readonly Guid faceListId;
        private readonly bool specialWorkMode;

        public FaceCommandExecutionContext(IFaceIndexMapper indexMapper, IFaceIndex faceIndex, IFaceDataStore dataStore, IVisitorReportBuilder visitorReportBuilder, FaceIndexProcessor indexProcessor, FaceRecognition.Settings.ChannelSettings commandOrigin, Guid faceListId, bool specialWorkMode)
        {
            this.indexMapper = indexMapper;
            this.faceIndex = faceIndex;
            this.dataStore = dataStore;
            this.visitorReportBuilder = visitorReportBuilder;
            this.indexProcessor = indexProcessor;
            this.commandOrigin = commandOrigin;
            this.faceListId = faceListId;
            this.specialWorkMode = specialWorkMode;
        }

        public IFaceIndexMapper GetIndexConverter()
        {
            return indexMapper;
        }

        public IFaceIndex GetPersonStore()
        {
            return faceIndex;
        }

        public IFaceDataStore GetStorage()
        {
            return dataStore;
        }

        public IVisitorReportBuilder GetCache()
        {
            return visitorReportBuilder;
        }

        public FaceIndexProcessor GetIndexUpdater()
        {
            return indexProcessor;
        }

        /// <summary>
        /// Returns isActive, the flag the handler sets true on Start and false on Stop, so it reads
        /// true while the handler is started.
        /// </summary>
        public bool IsCancellationRequested()
        {
            return isActive;
        }

        public void SetActive(bool active)
        {
            isActive = active;
        }

        /// <summary>
        /// Returns the channel settings that were passed in as commandOrigin.
        /// </summary>
        public FaceRecognition.Settings.ChannelSettings GetLogger()
        {
            return commandOrigin;
        }

        /// <summary>
        /// Returns the faceListId that was passed to Configure.
        /// </summary>
        public Guid GetInstanceId()
        {
            return faceListId;
        }

        /// <summary>
        /// Returns the specialWorkMode flag that was passed to Configure.
        /// </summary>
        public bool IsProcessingEnabled()
        {
            return specialWorkMode;
        }
    }
}
