/*
 * Streams one channel's camera frames to the server over a separate push session for one request.
 * Start subscribes a frame provider to the camera's main and third alternative video. It then
 * performs the handshake (channel id, acknowledgement, AwaitingStreams, request id) and starts a
 * thread that sends frames until cancelled. Stop closes the session, unsubscribes and then stops
 * the thread.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.Push;
using Gardalor.IpDevices;
using Gardalor.Util;
using System;
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
    /// <summary>
    /// TargetStreamer
    /// </summary>
    public class TargetStreamer
    {
        private readonly ServerCore.FrameProvider _frameProvider;
        private readonly Guid _requestId;

        private readonly RealTimeCameraChannel _camera;
        private ThreadWrapper _thread;

        private readonly ServerCore.PushSession _session;

        private readonly string _host;
        private readonly int _port;

        public TargetStreamer(string host, int port, Guid channelId, Guid requestId)
        {
            _host = host;
            _port = port;
            _requestId = requestId;
            _session = new ServerCore.PushSession();
            
            _camera = ServerCore.ServerCoreAccessor.GetRealTimeCamera(channelId);
            _frameProvider = new ServerCore.FrameProvider();
        }

        public void Start()
        {
            _frameProvider.Subscribe(_camera, ChannelStreamTypes.MainVideo);
            _frameProvider.Subscribe(_camera, ChannelStreamTypes.ThirdAlternativeVideo);
            _session.Connect(_host, _port);
            _session.SendChannelId(_camera.ChannelId);
            _session.ReadAck();
            _session.SendState(ConnectionState.AwaitingStreams);
            _session.Send(_requestId);
            // The sending thread starts only after the handshake, so no frame goes out before the
            // request id.
            _thread = ThreadWrapper.Run(StreamFrames);
        }

        private void StreamFrames(ThreadArgs args)
        {
            try
            {
                var token = args.CancellationToken;
                while (!token.IsCancellationRequested)
                {
                    var frames = _frameProvider.GetFrames();
                    // Checked again after GetFrames so that a batch fetched after cancellation is
                    // not sent.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    foreach (var frame in frames)
                    {
                        _session.Send(frame.FrameWrapper);
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ServerCore.LoggerFactory
                    .LogError(ex, "Error transmitting Push broadcast to the cloud");
            }
        }

        public void Stop()
        {
            _session.Close();
            _frameProvider.Unsubscribe(_camera);
            // _thread is still null if Start never reached ThreadWrapper.Run, hence the null
            // check.
            _thread?.InterruptAndStop();
        }
    }
}
