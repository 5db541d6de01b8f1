/*
 * Answers a ServerIsAvailableRequest with one ServerIsAvailableInfo holding the server id, whether
 * its state is Active, whether a single-server config is being applied, and a frame-saving error
 * flag. The attribute demands config and license but not authentication, and allows execution in
 * an incorrect state. The info is built in _PrepareDataForSending, queued in a single-slot queue
 * and signalled through _WorkDone.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Процессор потокового запроса ServerIsAvailableRequest.
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = false, NeedConfig = true, NeedLicense = true, 
        NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    internal class ServerIsAvailableRequestProcessor : StreamedRequestProcessor<ServerIsAvailableRequest, ServerIsAvailableInfo>
    {
        #region IRequestProcessor members

        /// <summary>
        /// Возвращает строку с именем.
        /// </summary>
        override public string ToString()
        {
            return "ServerIsAvailableRequestProcessor";
        }

        public ServerIsAvailableRequestProcessor()
        {
            MaxSentObjects = 1;
            // The queue field's initializer runs before this constructor body, so queueReader
            // receives the already created queue.
            queueReader = queue;
        }

        protected override void _Initialize(ServerIsAvailableRequest request)
        {
            // Ничего не делаем.
        }

        protected override void _PrepareDataForSending(ServerIsAvailableRequest request)
        {
            // IsActive is true only for ServerStates.Active; any other state reports false.
            ServerIsAvailableInfo info = new ServerIsAvailableInfo {
                ServerId = ServerCoreAccessor.GetServerId(),
                IsActive = (ServerCoreAccessor.GetServerState() == ServerStates.Active),
                IsApplyingSingleServerConfig = ServerCoreAccessor.CheckIfApplyingConfig()
            };


            // With no archive service, IsErrorInFramesSaving keeps its default value.
            ArchiveManager archiveInfo = ServerCoreAccessor.GetArchiveService();
            if (archiveInfo != null)
            { 
                // The nullable frame-saving error wins when present; only when it is null does the
                // all-drives-corrupted flag decide, with null again mapping to false. Example:
                // frames null and corrupted true gives true; frames false gives false whatever
                // corrupted says.
                info.IsErrorInFramesSaving = archiveInfo.IsErrorInFramesSaving() ?? false;
                if (archiveInfo.IsErrorInFramesSaving() == null)
                    info.IsErrorInFramesSaving = archiveInfo.IsErrorInAllDrivesCorrupted() ?? false;
            }

            queue.Enqueue(info);
            workDone = true;
        }

        protected override bool _WorkDone
        {
            get { return workDone; }
        }

        protected override void _Release()
        {
            queue = null;
        }

        #endregion

        #region Data fields

        DataQueue<ServerIsAvailableInfo>
            queue = new DataQueue<ServerIsAvailableInfo>(1, false, false);

        Boolean workDone;

        #endregion
    }
}
