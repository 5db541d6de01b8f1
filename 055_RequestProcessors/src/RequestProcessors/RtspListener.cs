/*
 * Accepts TCP clients on one port in a background thread and wraps each client in an RtspSession
 * and an RtspConnection. Each connection and its session are stored as a pair in a dictionary that
 * is guarded by syncObject. HandleDisposing removes a pair and shuts down its session, and it runs
 * either when a connection disposes itself or when the listener is disposed. Nothing is accepted
 * until Start is called. Dispose sets isStopped, and the accept loop checks that flag between
 * accepts. A single HttpTunnelManager is created in the constructor and given to every session as
 * its session factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

using Gardalor.Util;

namespace RequestProcessors
{
    internal partial class RtspListener : IDisposable
    {
        private readonly int port;
        private readonly int clientSocketReceiveAndSendTimeout;
        /// <summary>
        /// This field is volatile so that the accept thread sees the write made by Dispose without
        /// taking the lock.
        /// </summary>
        private volatile bool isStopped;
        private readonly IArchiveEpisodeStore episodeStore;
        private readonly IVideoArchive videoArchive;
        private readonly ISessionFactory sessionFactory;
        private readonly RtspAuthorizer authorizer;
        private readonly IStreamRegistry streamRegistry;
        /// <summary>
        /// Maps each live connection to its session. An entry is added on accept and removed in
        /// HandleDisposing, and every access to the map happens under syncObject.
        /// </summary>
        private readonly Dictionary<RtspConnection, RtspSession> listeners = new Dictionary<RtspConnection, RtspSession>();
        private readonly object syncObject = new object();

        public RtspListener(
            IArchiveEpisodeStore mediaSourcesStorage,
            IVideoArchive videoArchive,
            RtspAuthorizer authorizer,
            IStreamRegistry streamRegistry,
            int port,
            int clientSocketReceiveAndSendTimeout)
        {
            // Only the episode store is checked for null here. The other dependencies are stored
            // as given.
            if (mediaSourcesStorage == null)
                throw new ArgumentNullException("mediaSourcesStorage");

            this.episodeStore = mediaSourcesStorage;
            this.videoArchive = videoArchive;
            this.authorizer = authorizer;
            this.streamRegistry = streamRegistry;
            this.port = port;
            this.clientSocketReceiveAndSendTimeout = clientSocketReceiveAndSendTimeout;
            this.sessionFactory = new HttpTunnelManager(clientSocketReceiveAndSendTimeout);
        }

        public void Dispose()
        {
            try
            {
                // A second call to Dispose returns at once because isStopped is already set.
                if (isStopped) return;
                isStopped = true;
                List<RtspConnection> handlers;
                lock (syncObject)
                {
                    // Handlers are copied under the lock, but they are disposed outside it.
                    // HandleDisposing takes the same lock to remove each from the shared map.
                    handlers = listeners.Keys.ToList();
                }
                foreach (RtspConnection socketHandler in handlers)
                {
                    // Each handler goes through the same path as a connection that finishes by
                    // itself, so both the map entry and the session are cleaned up.
                    HandleDisposing(socketHandler);
                }                
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so Dispose does not throw.
                MediaLog.LogError(ex, "RtspServer->Dispose");
            }
        }

        public void Start()
        {
            // Start returns at once, and the accept loop runs on a thread named RtspServer.
            ThreadWrapper.Run(ServerThreadFunction, "RtspServer");
        }

        private void ServerThreadFunction(ThreadArgs args)
        {
            try
            {
                MediaLog.LogDebugTrace(String.Format("Starting TcpListener, port={0}", port));

                var tcpListener = TcpListener.Create(port);
                var diagnosticsScope = new ServerCore.DiagnosticsScope();

                try
                {
                    tcpListener.Start();

                    MediaLog.LogDebugTrace("Started TcpListener");

                    // Both conditions are checked only between accepts. A blocked AcceptTcpClient
                    // keeps the loop waiting until a client connects or the call throws.
                    while (args.IsNotCanceled && !isStopped)
                    {
                        try
                        {
                            var newClient = tcpListener.AcceptTcpClient();
                            // The same timeout value is used for both receive and send on each
                            // client socket.
                            newClient.ReceiveTimeout = clientSocketReceiveAndSendTimeout;
                            newClient.SendTimeout = clientSocketReceiveAndSendTimeout;

                            // Every client gets its own send-buffer allocator. The 1L makes the
                            // first size, 16 MiB (16,777,216), be computed as a long.
                            var sendBuffer = ServerCore.BufferAllocatorFactory.CreateDataSenderAllocator(1L * 1024 * 1024 * 16, 512 * 1024);
                            var clientHandler = new RtspSession(new TcpNetClient(newClient, 50 * 1024), authorizer, streamRegistry, episodeStore, sessionFactory, videoArchive, sendBuffer, diagnosticsScope, clientSocketReceiveAndSendTimeout);
                            var socketHandler = new RtspConnection(clientHandler);
                            // The dispose handler is registered before the pair is stored.
                            // HandleDisposing takes no action on the map if it finds no entry
                            // there.
                            socketHandler.AddDisposeHandler(HandleDisposing);
                            lock (syncObject)
                            {
                                // The entry is added under the lock before Handle runs, so it
                                // already exists if the connection ends quickly.
                                listeners.Add(socketHandler, clientHandler);
                            }
                            socketHandler.Handle();
                        }
                        #region exceptions
                        catch (Exception ex)
                        {
                            // A failure with one client is logged, and the loop pauses 50 ms
                            // before accepting again, so a failure that keeps repeating does not
                            // spin the CPU.
                            MediaLog.LogError(ex, "Rtsp Server (3)");
                            Thread.Sleep(50);
                        }
                        #endregion
                    }
                }
                #region exceptions
                catch (Exception ex)
                {
                    MediaLog.LogError(ex, "Rtsp Server (0)");
                }
                #endregion
                finally
                {
                    // The listener is stopped whether the loop ends normally or by an exception,
                    // which releases the port.
                    tcpListener.Stop();
                    MediaLog.LogDebugTrace("Stopped TcpListener");
                }
            }
            #region exceptions
            catch (Exception ex)
            {
                MediaLog.LogError(ex, "Rtsp Server (1)");
            }
            #endregion
        }

        /// <summary>
        /// Can run more than once, from the connection's finish and from Dispose. A missing entry
        /// leaves clientHandler null, and then only the connection itself is disposed.
        /// </summary>
        private void HandleDisposing(RtspConnection socketHandler)
        {
            RtspSession clientHandler;
            lock (syncObject)
            {
                if (listeners.TryGetValue(socketHandler, out clientHandler))
                {
                    listeners.Remove(socketHandler);
                }
            }
            // The handler is unregistered before disposal, so disposing the connection does not
            // run HandleDisposing again for it.
            socketHandler.RemoveDisposeHandler(HandleDisposing);
            // The using block disposes the connection even when the early return below is taken.
            using (socketHandler)
            {
                if (clientHandler == null) return;
                ((IDisposable)clientHandler.GetDataSender()).Dispose();
                clientHandler.GetSessionState().Finish();
            }
        }
    }
}
