/*
 * Receives a channel's events from a gateway over a long-lived HTTP GET and relays them to an
 * outgoing message queue. Start runs a worker thread that connects and reads frames from the
 * response stream. It deserializes each frame into a core event and enqueues it tagged with the
 * query id. When the stream ends or the request fails, the worker pauses and reconnects. This
 * continues until its thread is cancelled or Stop sets the flag, which is checked between frames.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using ServerCore;
using StreamBuffers;

using BinarySerializer = StreamBuffers.BinarySerializer;
namespace RequestProcessors
{
    // Удаленный приемник событий, получает события удаленных каналов с помощью подключения к GW через HTTP
    internal class RemoteCameraEventReceiver : IBackgroundService, IDisposable
    {
        private readonly GatewayLocator _gatewayLocator;
        private readonly AuthInfo _authInfo;
        private readonly ColorTools.IWorkQueue<ChannelEventItem> _outgoingMessageWriteQueue;
        private readonly Guid _queryId;
        private readonly Guid _channelId;
        private bool _isStopped;

        public RemoteCameraEventReceiver(GatewayLocator gatewayLocator, ColorTools.IWorkQueue<ChannelEventItem> commandManager, Guid channelId, Guid queryId, AuthInfo authInfo)
        {
            _gatewayLocator = gatewayLocator;
            _authInfo = authInfo;

            _outgoingMessageWriteQueue = commandManager;
            _queryId = queryId;
            _channelId = channelId;
        }

        public void Dispose()
        {
        }

        public void Start()
        {
            ThreadWrapper.Run(WorkerThread, $"RemoteCameraEventReceiverWorker. queryId={_queryId}, channelId={_channelId}");
        }

        public void Stop()
        {
            _isStopped = true;
        }

        private void WorkerThread(ThreadArgs args)
        {
            // Each pass of the outer loop is one connection attempt to the gateway.
            while (args.IsNotCanceled && !_isStopped)
            {
                HttpWebRequest webRequest = null;
                try
                {
                    webRequest = CreateWebRequest();

                    var reader = new StreamFrameReader(((HttpWebResponse)webRequest.GetResponse()).GetResponseStream());

                    while (args.IsNotCanceled && !_isStopped)
                    {
                        var message = reader.ReadFrame();
                        // A null frame means the response stream has ended. Breaking out lets the
                        // finally block abort the request and the outer loop reconnect.
                        if (message == null)
                            break;

                        var coreEvent = BinarySerializer.Deserialize<CoreEvent>(message.GetBytes());

                        var eventMessage = new ChannelEventItem(_queryId, coreEvent);
                        _outgoingMessageWriteQueue.Enqueue(eventMessage);
                    }
                }
                catch (Exception exc)
                {
                    // I/O, web, thread-abort and thread-interrupt exceptions are treated as normal
                    // disconnects and not logged. Anything else is logged. Either way the loop
                    // retries.
                    if(!IsHandledException(exc))
                        LoggerFactory.LogError(exc, "RemoteCameraEventReceiverWorker. Error on connect to gateway");
                }
                finally
                {
                    // Abort releases the connection before the next attempt. The one-second pause
                    // limits how fast reconnects happen and is skipped once Stop has been called.
                    webRequest?.Abort();

                    if (!_isStopped)
                        Thread.Sleep(1000);
                }
            }
        }

        private HttpWebRequest CreateWebRequest()
        {
            var hostText = _gatewayLocator.GetGatewayHost(IPAddress.Loopback.ToString());
            // The user name and password are URL-encoded into the query string, so a name such as
            // "a b" is sent as login=a+b.
            var uriString = hostText + "/cameraevents" +
                            string.Format("?channelId={0}", _channelId) +
                            "&login=" + System.Web.HttpUtility.UrlEncode(_authInfo.UserName) +
                            "&password=" + System.Web.HttpUtility.UrlEncode(_authInfo.Password);

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(uriString);

            httpWebRequest.Method = "GET";
            httpWebRequest.Timeout = 60000; // таймаут на подключения - 60 сек
            // Reads on the open stream also fail after 60 seconds without data. That surfaces as a
            // handled exception, and the worker reconnects.
            httpWebRequest.ReadWriteTimeout = 60000;
            httpWebRequest.SendChunked = false;
            httpWebRequest.ServicePoint.UseNagleAlgorithm = false;

            return httpWebRequest;
        }

        private bool IsHandledException(Exception exc)
        {
            return exc is IOException || exc is WebException || exc is ThreadAbortException || exc is ThreadInterruptedException;
        }
    }
}
