/*
 * Runs the shared send-and-listen loop for UDP discovery. StartDiscovery starts a named worker
 * thread that calls CreateSocket once, then repeatedly sends GetRequestBytes through SendRequest
 * and reads the datagrams that arrive. Each datagram goes to ParseResponse, and every response it
 * returns is raised, followed by a 300 ms pause before the next round. Subclasses supply the
 * socket, request, send strategy and parser, and udpClient is the state they share with this loop.
 * StopDiscovery runs OnStop, stops and waits for the worker, then closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Mp4Boxes
{
    /// <summary>
    /// Class implements base structure for finders based on UDP
    /// </summary>
    public abstract class UdpFinderBase : DiscoverableDeviceBase
    {
        /// <summary>
        /// Udp socket (opened and configured in CreateSocket)
        /// </summary>
        protected UdpClient? udpClient;

        /// <summary>
        /// Worker thread of the daemon cycle
        /// </summary>
        private ThreadWorker worker;

        /// <summary>
        /// Must assign udpClient, because the loop uses it right afterwards; it runs on the worker
        /// thread, and if it throws, the error is logged and the thread ends.
        /// </summary>
        protected abstract void CreateSocket();

        protected abstract ArchiveReadContext.IDiscoveryResponse ParseResponse(IPEndPoint endpoint, byte[] buffer);

        protected abstract byte[] GetRequestBytes();

        protected abstract string GetServiceName();

        protected abstract void SendRequest(byte[] data);

        /// <summary>
        /// The loop runs on its own named thread, so this returns immediately.
        /// </summary>
        public override void StartDiscovery()
        {
            worker = ThreadWorker.StartNamed(Process, "CustomDeviceFinder");
        }

        /// <summary>
        /// The finally block runs even when OnStop throws. The worker gets up to 15 seconds to
        /// exit, and only then is the socket closed and both fields cleared.
        /// </summary>
        public override void StopDiscovery()
        {
            try
            {
                OnStop();
            }
            catch (Exception e)
            {
                LogHelper.LogError(e, GetServiceName());
            }
            finally
            {
                worker.Stop();
                worker.WaitFor(15000);
                worker = null;
                if (udpClient != null)
                {
                    udpClient.Close();
                    udpClient = null;
                }
            }
        }

        /// <summary>
        /// A hook for subclasses that runs before the worker is stopped; anything it throws is
        /// logged under the service name.
        /// </summary>
        protected virtual void OnStop()
        {
        }
        
        /// <summary>
        /// Daemon cycle
        /// </summary>
        /// <param name="context">Context signaling thread stop</param>
        private void Process(CancellationContext context)
        {
            try
            {
                CreateSocket();

                // Receive overwrites this endpoint with each sender's address, and that address is
                // what ParseResponse receives.
                IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
                System.Threading.CancellationToken token = context.Token;
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        SendRequest(GetRequestBytes());
                        // Each round makes at least one Receive call after sending, then keeps
                        // reading while datagrams are already queued.
                        do
                        {
                            byte[] buffer;
                            try
                            {
                                buffer = udpClient.Receive(ref endpoint);
                            }
                            catch (SocketException e)
                            {
                                // After StopDiscovery closes the client, Client reads as null, so
                                // that exception, like a timeout, ends the inner loop instead of
                                // being logged.
                                var isDisposed = udpClient?.Client == null;
                                if (e.SocketErrorCode == SocketError.TimedOut | isDisposed)
                                {
                                    break;
                                }
                                throw;
                            }

                            ArchiveReadContext.IDiscoveryResponse? newr = null;
                            try
                            {
                                // A parser failure is logged and only that datagram is skipped;
                                // out-of-memory is rethrown to end the thread.
                                newr = ParseResponse(endpoint, buffer);
                            }
                            catch (OutOfMemoryException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                LogHelper.LogError(e, $"{GetServiceName()}: Failed to paint the answer.");
                            }

                            if (newr != null)
                            {
                                RaiseDeviceFound(newr);
                            }
                        } while (udpClient.Available > 0);
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, GetServiceName());
                    }

                    // Cancellation is checked only after this pause, so a stop request can wait
                    // for the current receive plus 300 ms.
                    ThreadWorker.SleepMilliseconds(300);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, GetServiceName());
            }
        }
    }
}
