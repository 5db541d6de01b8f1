/*
 * Answers a configuration query with one ServerConfigurationInfo. It holds the configuration's id,
 * revision id and timestamp, or empty ids and DateTime.MinValue when no configuration exists. The
 * base class reads from the queue assigned to queueReader. _PrepareDataForSending fills that queue
 * and then marks the work done, and _Release drops the queue.
 */
namespace RequestProcessors
{
    using System;

    using Gardalor;
    using Gardalor.ClientServer;
    using Gardalor.Config;

    /// <summary>
    /// Runs without authentication or configuration, and even when the server state is incorrect,
    /// but a license is still required.
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = false, NeedConfig = false, NeedLicense = true, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    class ServerConfigurationRequestProcessor : StreamedRequestProcessor<ServerConfigurationInfoRequest, ServerConfigurationInfo>
    {
        DataQueue<ServerConfigurationInfo> dataQueue;
        private bool workDone;
        private readonly IGeneralConfigParamsReader configParamsReader;

        public override String ToString()
        {
            return "ServerConfigurationInfoRequestProcessor";
        }

        public ServerConfigurationRequestProcessor(IGeneralConfigParamsReader generalConfigParamsReader)
        {
            // A one-slot queue for the single answer, matching MaxSentObjects = 1.
            this.dataQueue = new DataQueue<ServerConfigurationInfo>(1, false, false);
            this.configParamsReader = generalConfigParamsReader;
            this.queueReader = dataQueue;

            MaxSentObjects = 1;
        }

        protected override void _Initialize(ServerConfigurationInfoRequest request)
        {
        }

        protected override void _PrepareDataForSending(ServerConfigurationInfoRequest request)
        {
            var cInfo = configParamsReader.ConfigExists ?
                new ServerConfigurationInfo(configParamsReader.Id, configParamsReader.RevId, configParamsReader.TimeStamp) :
                new ServerConfigurationInfo(Guid.Empty, Guid.Empty, DateTime.MinValue);

            dataQueue.Enqueue(cInfo);

            // Set only after the answer is queued, so _WorkDone never reports completion while the
            // queue is still empty.
            workDone = true;
        }

        protected override bool _WorkDone
        {
            get { return workDone; }
        }

        protected override void _Release()
        {
            dataQueue = null;
        }
    }
}
