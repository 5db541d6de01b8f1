using System;
using System.Collections.Generic;
using Logging;

namespace RequestProcessors
{
    /// <summary>
    /// The parameters of one RTSP client connection under the name the listener uses; its send
    /// allocator and network state are given by the methods the listener calls.
    /// </summary>
    internal class RtspSession : RtspRequestParams
    {
        public RtspSession(IArchiveSessionState client, RtspAuthorizer authorizer, IStreamRegistry streamRegistry, IArchiveEpisodeStore episodeStore,
            ISessionFactory sessionFactory, IVideoArchive videoArchive, BufferAllocator sendBuffer, ServerCore.DiagnosticsScope antiFlooder, int transmissionTimeout)
            : base(client, authorizer, streamRegistry, episodeStore, sessionFactory, videoArchive, sendBuffer, antiFlooder, transmissionTimeout)
        {
        }

        public BufferAllocator GetDataSender() => BytesMemoryManager;

        public IArchiveSessionState GetSessionState() => NetClient;
    }

    /// <summary>
    /// One RTSP client connection as the listener runs it: Handle starts the request loop on its own
    /// thread; the dispose handlers are told when it has finished.
    /// </summary>
    internal class RtspConnection : RtspRequest
    {
        private readonly Dictionary<Action<RtspConnection>, Action<RtspRequest>> handlers = new Dictionary<Action<RtspConnection>, Action<RtspRequest>>();

        public RtspConnection(RtspSession session)
            : base(session)
        {
        }

        public void Handle() => Start();

        public void AddDisposeHandler(Action<RtspConnection> handler)
        {
            Action<RtspRequest> wrapper = r => handler(this);
            lock (handlers)
                handlers[handler] = wrapper;
            OnFinished += wrapper;
        }

        public void RemoveDisposeHandler(Action<RtspConnection> handler)
        {
            Action<RtspRequest> wrapper;
            lock (handlers)
            {
                if (!handlers.TryGetValue(handler, out wrapper))
                    return;
                handlers.Remove(handler);
            }
            OnFinished -= wrapper;
        }
    }
}
