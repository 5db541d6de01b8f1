/*
 * Base classes for requests that are either served by local configuration storage or forwarded to
 * the storage server. Both do their real work during validation. A request whose Lifetime exceeds
 * 4 is refused. When local storage is disabled, a copy is sent to the storage location with its
 * Lifetime raised by one; otherwise the subclass builds the result or applies the command locally.
 * Any failure is returned as a ConfigStorageException that wraps the cause, rather than being
 * thrown.
 */
namespace AnalystConfiguration
{
    using System;
    using Gardalor.ClientServer;
    using Gardalor.Network;
    using Common;
    using global::AppEnvironment;

    /// <summary>
    /// A stub for those requests that have not yet been transferred to the object model
    /// The client is redirected to the original repository
    /// </summary>
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = false, NeedConfig = false,
        CanExecuteWhenIncorrectState = false)]
    internal abstract class StreamedRedirectProcessor<TRequest, TResponseData> : StreamedRequestProcessor<TRequest, TResponseData>
        where TRequest : ServerRequest where TResponseData : class
    {
        private readonly IStorageConnector consulter;
        protected readonly IConfigDataProvider configStore;
        private CommonTools.DataQueue.DataQueue<TResponseData> m_dataReceiver;
        /// <summary>
        /// Holds the per-instance result computed in _ValidateRequestSafe, which
        /// _PrepareDataForSending sends later.
        /// </summary>
        private TResponseData s_receivedObject;
        private bool m_workDone;

        public TResponseData GetCurrentResult() => s_receivedObject;

        private void SetCurrentResult(TResponseData result) => s_receivedObject = result;

        protected StreamedRedirectProcessor(IStorageConnector consulter, IConfigDataProvider configStore)
            : base()
        {
            // A single queue slot and a MaxSentObjects of 1 match the one result this processor
            // ever sends.
            m_dataReceiver = new CommonTools.DataQueue.DataQueue<TResponseData>(1, false, false);
            this.consulter = consulter;
            this.configStore = configStore;
            queueReader = m_dataReceiver;
            MaxSentObjects = 1;
        }

        protected override void _Initialize(TRequest request)
        {
        }

        protected override void _Release()
        {
            m_dataReceiver = null;
        }

        /// <summary>
        /// Sends the result produced during validation once and then reports the work as done.
        /// </summary>
        protected override void _PrepareDataForSending(TRequest request)
        {
            m_dataReceiver.Enqueue(GetCurrentResult());
            m_workDone = true;
        }

        protected override bool _WorkDone => m_workDone;

        protected override Exception _ValidateRequestSafe(TRequest request)
        {
            try
            {
                // Each forward adds one to Lifetime, so this limit caps the number of redirect
                // hops. A request arriving with 0 is forwarded as 1, one arriving with 4 is still
                // forwarded as 5, and one arriving with 5 is refused. The exception thrown here is
                // caught below and returned wrapped.
                if (request.Lifetime > 4)
                {
                    string m = $"EXK: Discicking Query, Lifetime ={request.Lifetime}";
                    ErrorLog.Warning(m);
                    throw new Gardalor.ConfigProviding.ConfigStorageException(m);
                }

                if (!consulter.IsStorageEnabled())
                {
                    NetworkProtocol networkProtocol = NetworkProtocolProvider.GetNetworkProtocol();
                    // The target is the storage location reported by the connector, combined with
                    // the current network protocol.
                    ServerUrls serverUrls = new ServerUrls(consulter.GetStorageInfo().StorageLocation, networkProtocol);

                    TRequest newRequest = ConfigSerializer.RequestConverter.Impersonate<TRequest>(request);

                    newRequest.SetServerUrls(serverUrls);
                    newRequest.Lifetime = newRequest.Lifetime + 1;

                    // The received object is cast through object, so a reply of another type
                    // raises InvalidCastException, which the catch turns into a
                    // ConfigStorageException.
                    SetCurrentResult((TResponseData)(object)ProxyRequestSession.ReceiveObject(newRequest));
                }
                else
                {
                    SetCurrentResult(CreateLocalResult(request));
                }
            }
            catch (Exception ex)
            {
                return new Gardalor.ConfigProviding.ConfigStorageException(
                    "RedirectStreamedRequestProcessor: Error when processing a query on the server.", ex);
            }
            return null;
        }

        protected abstract TResponseData CreateLocalResult(TRequest originalRequest);
    }

    /// <summary>
    /// RedirectCommandProcessor class stub for those requests that have not yet been transferred to the object model
    /// The client is redirected to the original repository
    /// </summary>
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedConfig = false, NeedLicense = false,
        CanExecuteWhenIncorrectState = false)]
    internal abstract class CommandRedirectProcessor<TRequest> : RequestProcessor<TRequest>
        where TRequest : CommandRequest
    {
        protected readonly IStorageConnector serverContext;
        protected readonly IServerConfigObserver configObserver;

        protected CommandRedirectProcessor(IStorageConnector consulter, IServerConfigObserver configObserver)
        {
            serverContext = consulter;
            this.configObserver = configObserver;
        }

        /// <summary>
        /// This is empty because the command has already been forwarded or applied during
        /// validation.
        /// </summary>
        protected override void ProcessRequestInternal(TRequest request)
        {
        }

        protected override Exception _ValidateRequestSafe(TRequest request)
        {
            try
            {
                if (request.Lifetime > 4)
                {
                    string m = $"EXK: Detected Discicking Team, Lifetime ={request.Lifetime}";
                    ErrorLog.Warning(m);
                    throw new Gardalor.ConfigProviding.ConfigStorageException(m);
                }

                if (!serverContext.IsStorageEnabled())
                {
                    NetworkProtocol networkProtocol = NetworkProtocolProvider.GetNetworkProtocol();
                    ServerUrls serverUrls = new ServerUrls(serverContext.GetStorageInfo().StorageLocation, networkProtocol);

                    TRequest newRequest = ConfigSerializer.RequestConverter.Impersonate<TRequest>(request);

                    newRequest.SetServerUrls(serverUrls);
                    newRequest.Lifetime = newRequest.Lifetime + 1;

                    // When the command is forwarded, the remote outcome returned by
                    // ExecuteServerCommand becomes this validation result directly.
                    return ProxyRequestSession.ExecuteServerCommand(newRequest);
                }
                else
                {
                    // Local failures, including those thrown by subclasses, are wrapped into a
                    // ConfigStorageException whose message names this processor.
                    this.ApplyCommand(request);
                }
            }
            catch (Exception ex)
            {
                return new Gardalor.ConfigProviding.ConfigStorageException(
                    $"{this}: Error processing a query on the server.", ex);
            }
            return null;
        }

        protected abstract void ApplyCommand(TRequest request);
    }
}
