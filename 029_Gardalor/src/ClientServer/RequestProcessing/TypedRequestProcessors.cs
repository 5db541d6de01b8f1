using System;
using System.Threading;
using AppEnvironment;
using ColorTools;
using Gardalor.Config;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// A processor of the binary client protocol as the network layer calls it: one request object in,
    /// zero or more result objects out through send.
    /// </summary>
    public interface ITypedRequestProcessor
    {
        Type RequestType { get; }
        void Attach(ClientData clientData, User user, AuthInfo authInfo);
        /// <summary>Validates and runs the request; returns the validation error, if any (then nothing ran).</summary>
        Exception Execute(object request, Action<object> send);
    }

    /// <summary>
    /// Shared part of the typed processors: the caller, and the validation hook.
    /// </summary>
    [Serializable]

    public abstract class TypedRequestProcessor<TRequest> : ITypedRequestProcessor, IRequestProcessor, ISpecializingRequestProcessor<TRequest>
    {
        public ClientData ClientData { get; private set; }
        public User User { get; private set; }
        public AuthInfo AuthInfo { get; private set; }
        public Type RequestType => typeof(TRequest);

        /// <summary>The caller's parameters, as the connection layer set them.</summary>
        public IRequestProcessorParams Parameters { get; private set; }

        public void SetParameters(IRequestProcessorParams parameters)
        {
            Parameters = parameters;
        }

        public void Attach(ClientData clientData, User user, AuthInfo authInfo)
        {
            ClientData = clientData;
            User = user;
            AuthInfo = authInfo;
        }

        /// <summary>The network the caller is on (local when unknown).</summary>
        protected NetworkType NetworkType => ClientData?.NetworkType ?? NetworkType.Local;

        /// <summary>Called after a wrong login or password: slows the next attempt from the same client.</summary>
        protected void CheckAntiFloodWhenIncorrectLoginOrPassword()
        {
            ServerCore.AntiFlood.Register(ClientData?.ClientAddress);
        }

        /// <summary>Returns the reason to refuse the request, or null to run it.</summary>
        protected virtual Exception _ValidateRequestSafe(TRequest request)
        {
            return null;
        }

        public Exception Execute(object request, Action<object> send)
        {
            var typed = (TRequest)request;
            var error = _ValidateRequestSafe(typed);
            if (error != null)
                return error;
            Run(typed, send);
            return null;
        }

        protected abstract void Run(TRequest request, Action<object> send);
    }

    /// <summary>A request that is carried out and answered with no data.</summary>
    [Serializable]

    public abstract class RequestProcessor<TRequest> : TypedRequestProcessor<TRequest>
    {
        protected abstract void ProcessRequestInternal(TRequest request);

        protected override void Run(TRequest request, Action<object> send)
        {
            ProcessRequestInternal(request);
        }
    }

    /// <summary>A request answered with one result object.</summary>
    [Serializable]

    public abstract class SingleObjectRequestProcessor<TRequest, TResult> : TypedRequestProcessor<TRequest>
    {
        protected abstract TResult ProcessAndGetResult(TRequest request);

        /// <summary>Whether the result may be large: the network layer then sends it in pieces.</summary>
        protected virtual bool IsBigResult => false;

        public bool SendsBigResult => IsBigResult;

        /// <summary>Prepares the request before ProcessAndGetResult; a failure refuses it.</summary>
        protected virtual void Initialize(TRequest request)
        {
        }

        protected override void Run(TRequest request, Action<object> send)
        {
            Initialize(request);
            send(ProcessAndGetResult(request));
        }
    }

    /// <summary>
    /// A request answered with a stream of objects: _Initialize once, then _PrepareDataForSending fills
    /// queueReader until _WorkDone; every queued object is sent, at most MaxSentObjects per round; _Release at the end.
    /// </summary>
    [Serializable]

    public abstract class StreamedRequestProcessor<TRequest, TResult> : RequestProcessor<TRequest>
    {
        protected IDataQueue<TResult> queueReader;

        /// <summary>False when the queued objects are already serialized bytes, sent as they are.</summary>
        protected virtual bool NeedSerializeResponseData => true;
        protected byte MaxSentObjects = 1;

        /// <summary>How long one round waits for queued data before checking _WorkDone again.</summary>
        protected int WaitTimeout = 100;

        protected sealed override void ProcessRequestInternal(TRequest request)
        {
        }

        protected abstract void _Initialize(TRequest request);
        protected abstract void _PrepareDataForSending(TRequest request);
        protected abstract bool _WorkDone { get; }
        protected abstract void _Release();

        /// <summary>Streamed processors running now (all request types together).</summary>
        public static int ActiveSRProcessors
        {
            get => StreamedRequestProcessorCounters.Active;
            set => StreamedRequestProcessorCounters.Active = value;
        }

        /// <summary>Streamed processors started since the server core last reset it (all request types together).</summary>
        public static int SRProcessorsCounter
        {
            get => StreamedRequestProcessorCounters.Started;
            set => StreamedRequestProcessorCounters.Started = value;
        }

        protected override void Run(TRequest request, Action<object> send)
        {
            Interlocked.Increment(ref StreamedRequestProcessorCounters.Started);
            Interlocked.Increment(ref StreamedRequestProcessorCounters.Active);
            try
            {
                _Initialize(request);
                while (true)
                {
                    _PrepareDataForSending(request);
                    int sent = 0;
                    while (queueReader != null && queueReader.HasData && sent < Math.Max((byte)1, MaxSentObjects))
                    {
                        send(queueReader.Dequeue());
                        sent++;
                    }
                    if (_WorkDone && (queueReader == null || !queueReader.HasData))
                        break;
                    if (sent == 0)
                        Thread.Sleep(WaitTimeout);
                }
            }
            finally
            {
                Interlocked.Decrement(ref StreamedRequestProcessorCounters.Active);
                _Release();
            }
        }
    }

    /// <summary>The counts of streamed processors, shared by every request type.</summary>
    internal static class StreamedRequestProcessorCounters
    {
        internal static int Active;
        internal static int Started;
    }
}
