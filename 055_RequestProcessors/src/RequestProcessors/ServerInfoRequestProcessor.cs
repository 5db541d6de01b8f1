/*
 * Answers a ServerInfoRequest with exactly one ServerInfoEx built by ServerInfoProvider around a
 * ServerInfoFiller. The registration attribute lets it run without authentication, configuration
 * or license and while the server is in an incorrect state, which fits a filler that tolerates a
 * missing config. _PrepareDataForSending builds the info for the client's IP, puts it in a
 * single-slot queue exposed through queueReader, and sets the flag that _WorkDone reports;
 * _Release drops the queue.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Процессор потокового запроса ServerInfoRequest.
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = false, NeedConfig = false, NeedLicense = false,
        NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    internal class ServerInfoRequestProcessor : StreamedRequestProcessor<ServerInfoRequest, ServerInfoEx>
    {
        #region IRequestProcessor members

        /// <summary>
        /// Возвращает строку с именем.
        /// </summary>
        override public String ToString()
        {
            return "ServerInfoRequestProcessor";
        }

        public ServerInfoRequestProcessor(ISingleServerConfigReader singleServerConfigReader,
            IEnabledState serverStatusService, IpDevicePackInfo ipDevicePackInfo,
            RequestContext platformServicesProvider, IServerReserving serverReserving, 
            ApiClientFactory moduleLicenseController, ILicenseParametersReader licParamsReader)
        {
            // The queue is created before the argument checks; queueReader and MaxSentObjects are
            // then set so that a single object goes out through it.
            queue = new DataQueue<ServerInfoEx>(1, false, false);

            if (singleServerConfigReader == null)
                throw new ArgumentNullException("serverConfigReader");
            if (serverStatusService == null)
                throw new ArgumentNullException("serverStatusService");
            if (ipDevicePackInfo == null)
                throw new ArgumentNullException("ipDevicePackInfo");
            if (platformServicesProvider == null)
                throw new ArgumentNullException("platformServicesProvider");

            queueReader = queue;
            MaxSentObjects = 1;

            // serverReserving, moduleLicenseController and licParamsReader are not checked here;
            // ServerInfoFiller's own constructor rejects a null serverReserving.
            ServerInfoFiller filler = new ServerInfoFiller(singleServerConfigReader,
                serverStatusService, ipDevicePackInfo, platformServicesProvider, serverReserving, 
                moduleLicenseController, licParamsReader);
            serverInfoFillerWithoutConfig = new ServerInfoProvider(filler);
        }

        protected override void _Initialize(ServerInfoRequest request)
        {
            // Ничего не делаем.
        }

        protected override void _PrepareDataForSending(ServerInfoRequest request)
        {
            // The client's IP comes from ClientData and is placed on the info before the filler
            // runs.
            ServerInfoEx serverInfo = serverInfoFillerWithoutConfig.CreateServerInfoEx(ClientData.ClientIp);
            queue.Enqueue(serverInfo);

            // Setting the flag only after the enqueue means _WorkDone cannot report true while the
            // queue is still empty.
            workDone = true;
        }

        protected override bool _WorkDone
        {
            get { return workDone; }
        }

        protected override void _Release()
        {
            // Drops this processor's reference to the queue; the readonly provider is kept.
            queue = null;
        }

        #endregion

        #region Data fields

        readonly ServerInfoProvider serverInfoFillerWithoutConfig;

        DataQueue<ServerInfoEx> queue;

        Boolean workDone;

        #endregion
    }
}
