extern alias rp055;

using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.GatewayProxy
{
    public class GatewayProxyTests
    {
        /// <summary>A camera whose open streams send an MJPEG frame every 20 ms.</summary>
        private class Camera : ICameraService
        {
            public readonly HashSet<ChannelStreamTypes> Open = new HashSet<ChannelStreamTypes>();
            public event Action<ChannelStreamTypes, Gardalor.Frames.RawFrame> FrameReceived;
            public object CreatePTZController() => null;
            public object CreateAnalyticEventsService() => null;
            public void StartStream(ChannelStreamTypes streamType)
            {
                lock (Open) Open.Add(streamType);
                new Thread(() => { for (int i = 0; i < 500 && Open.Contains(streamType); i++, Thread.Sleep(20)) FrameReceived?.Invoke(streamType, new Gardalor.Frames.Video.RawMJPEGFrame(new Mp4Boxes.ByteBuffer(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 })) { TimeStamp = DateTime.UtcNow }); }) { IsBackground = true }.Start();
            }
            public void StopStream(ChannelStreamTypes streamType) { lock (Open) Open.Remove(streamType); }
            public void Dispose() { }
        }

        /// <summary>
        /// The gateway's live proxy request (ProxyRequest): the server streams the channel's frames of the requested
        /// stream to it until it leaves; refused for wrong credentials and for a user without live rights. The camera's
        /// device archive (ProxyDeviceArchive*) is not served: the camera kit keeps none.
        /// </summary>
        [Fact]
        public void ProxyRequestStreamsTheRunningChannelsFrames()
        {
            var gate = new SecChannel { Id = Guid.NewGuid(), Name = "Gate" };
            var camera = new Camera();
            var channel = new RealTimeCameraChannel(gate) { CameraService = camera };
            var user = new User { Name = "op" };
            var mayWatch = true;
            var authorizator = Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? user : m == "IsGrantedRtForUser" ? (object)mayWatch : false);
            var validator = new sc.RequestContext2(authorizator, null);
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => channel));
            var request = new sc.ProxyRequest { ChannelId = gate.Id, AuthInfo = new AuthInfo { UserName = "op", Password = "pw" }, IsVideo = true, StreamType = StreamTypes.Main, RequesterId = Guid.NewGuid() };
            try
            {
                var received = new List<FrameRef>();
                var pictures = new List<byte[][]>();
                var proxy = new rp.ProxyRequestProcessor(validator, Answers.Of<ICommonConfigController>(m => null), authorizator);
                Exception refusal = null;
                var streaming = new Thread(() =>
                {
                    try
                    {
                        refusal = proxy.Execute(request, answer =>
                        {
                            if (received.Count == 5)
                                throw new System.IO.IOException("the gateway left");
                            if (answer is byte[][] bytes)
                                pictures.Add(bytes);
                            else
                                received.Add((FrameRef)answer);
                        });
                    }
                    catch (System.IO.IOException)
                    {
                    }
                });
                streaming.Start();
                Assert.True(streaming.Join(20000));
                Assert.Null(refusal);
                Assert.Equal(5, received.Count);
                Assert.All(received, f => Assert.Equal(gate.Id, f.SrcId));
                // Each frame is followed by its picture bytes (not serialized with it).
                Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, pictures[0][0]);
                Assert.Contains(ChannelStreamTypes.MainVideo, camera.Open);

                mayWatch = false;
                Assert.IsType<sc.ServerAccessDeniedException>(new rp.ProxyRequestProcessor(validator, null, authorizator).Execute(request, f => { }));
                user = null;
                Assert.IsType<sc.IncorrectLoginOrPasswordException>(new rp.ProxyRequestProcessor(validator, null, authorizator).Execute(request, f => { }));

                var fragments = new rp.ProxyDeviceArchiveFragmentsRequestProcessor(new sc.RequestContext2(Answers.Of<IAuthorizator>(m => m == "TryGetAuthenticatedUser" ? new User() : (object)true), null));
                var error = Assert.Throws<NotSupportedException>(() => fragments.Execute(new sc.ProxyDeviceArchiveFragmentsRequest { ChannelId = gate.Id }, f => { }));
                Assert.Contains("no device archive", error.Message);
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                channel.Dispose();
            }
        }
    }
}
