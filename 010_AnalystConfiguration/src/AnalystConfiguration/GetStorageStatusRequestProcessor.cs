/*
 * Reports whether configuration storage is active and reachable. When storage is disabled on this
 * server, the request is cloned, pointed at the storage location and forwarded through the proxy
 * session with Lifetime increased by one; otherwise the local status is read. An active status is
 * then confirmed by asking the storage URLs for server info. The result is kept in storageStatus
 * during validation and enqueued in _PrepareDataForSending, so validation must run first.
 */
using CommonTools.DataQueue;
using Gardalor.ClientServer.RemoteClientControl;
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using AnalystConfiguration;

// ReSharper disable All

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(
        NeedAuth = false,
        CanExecuteWhenIncorrectState = false,
        NeedConfig = false,
        NeedLicense = false,
        NeedSameVersion = true)]
    class GetStorageStatusRequestProcessor
        : StreamedRequestProcessor<GetStorageStatusRequest, StorageStatus>
    {
        private DataQueue<StorageStatus> statusQueue;
        bool workDone;
        private StorageStatus storageStatus;
        readonly IVideowallServerContext serverContext;
        private readonly IStorageConnector storageConnector;

        public GetStorageStatusRequestProcessor(IAppServiceHost controller, IVideowallServerContext configServerState)
        {
            statusQueue = new DataQueue<StorageStatus>(
                1,
                false, false);
            serverContext = configServerState;
            storageConnector = controller.StorageConnector();
            queueReader = statusQueue;
            MaxSentObjects = 1;
        }

        protected override void _Initialize(GetStorageStatusRequest request)
        {
        }

        protected override void _PrepareDataForSending(GetStorageStatusRequest request)
        {
            statusQueue.Enqueue(storageStatus);
            workDone = true;
        }

        protected override bool _WorkDone
        {
            get { return workDone; }
        }

        protected override void _Release()
        {
            statusQueue = null;
        }

        protected override Exception _ValidateRequestSafe(GetStorageStatusRequest request)
        {
            try
            {
                // Lifetime counts forwarding hops. A request arriving with 0 can be passed on with
                // 1, 2, 3, 4 and then 5, and the server receiving 5 rejects it, which bounds the
                // length of a chain of servers that all have storage disabled.
                if (request.Lifetime > 4)
                {
                    var message = $"EXC: Lifetime Query Discicking Discicking ={request.Lifetime}";
                    AppEnvironment.ErrorLog.Write(message);
                    // This is thrown inside the try, so the catch below turns it into a returned
                    // error rather than letting it escape.
                    throw new ConfigStorageException(message);
                }

                var storageConfigLoadSectorsInfo = storageConnector.GetStorageInfo().StorageLocation;
                var networkProtocol = AppEnvironment.NetworkProtocolProvider.GetNetworkProtocol();
                // These URLs, built from the storage location, are used both as the forwarding
                // target and for the server info probe below.
                var serverUrls = new ServerUrls(storageConfigLoadSectorsInfo, networkProtocol);

                StorageStatus serverStorageStatus;
                if (!storageConnector.IsStorageEnabled())
                {
                    var getServerRequestProcessorStorageStatusRequest =
                        ConfigSerializer.RequestConverter.CloneRequest(
                            request
                        );

                    getServerRequestProcessorStorageStatusRequest.SetServerUrls(serverUrls);
                    getServerRequestProcessorStorageStatusRequest.Lifetime = request.Lifetime + 1;

                    serverStorageStatus =
                        (StorageStatus)AppEnvironment.ProxyRequestSession.
                            ReceiveObject(getServerRequestProcessorStorageStatusRequest);
                }
                else
                {
                    serverStorageStatus = serverContext.ConfigDataProvider().GetStorageStatus();
                }

                if (serverStorageStatus.IsActive)
                {
                    var serverInfo = (ServerInfo)AppEnvironment.ProxyRequestSession.
                        TryReceiveObject(new ServerInfoRequest(serverUrls));
                    // A null reply means storage reports active but no server answered at its URL;
                    // that case is reported as ActiveInCorrectStorageUrl.
                    if (serverInfo == null)
                    {
                        storageStatus = StorageStatus.ActiveInCorrectStorageUrl;
                        return null;
                    }

                    storageStatus = StorageStatus.Active;
                    return null;
                }

                storageStatus = StorageStatus.NonActive;
                return null;
            }
            catch (Exception e)
            {
                // Every failure inside the try, including forwarding and casts, is returned
                // wrapped and never thrown.
                return new ConfigStorageException(
                    $"{this}: Error processing a query on the server.",
                    e);
            }
        }
    }
}
