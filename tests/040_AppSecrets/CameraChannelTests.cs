using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommonTools.DataQueue;
using Gardalor.Config;
using Gardalor.Frames.Video;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using IpCamera;
using Mp4Boxes;
using Tests.CameraKit;
using Xunit;
using FrameQueue = Gardalor.RealTimeFrameProviding.FrameQueue;

namespace Tests.CameraChannel
{
    /// <summary>
    /// A camera channel of the kit's device types, as the server makes it: the driver plug-in registered
    /// with the device-type registry, the channel's camera service made from its SecChannel, and the
    /// real-time channel's attached queues filled with the stand-in camera's pictures.
    /// </summary>
    public class CameraChannelTests
    {
        private static readonly DeviceTypeRegistry Registry = DeviceTypeRegistry.GetWrapper();

        static CameraChannelTests()
        {
            // The kit in a plug-ins folder, loaded by the server's loader, which hands its driver to the registry.
            Tests.PluginLoading.PluginFolder.Load(null, "056_Mp4Boxes");
        }

        private static RealTimeCameraChannel OpenChannel(SecChannel config)
        {
            return new RealTimeCameraChannel(config) { CameraService = Registry.CreateCameraService(config) };
        }

        private static List<FrameRef> Wait(ColorTools.IDataQueue<FrameRef> queue, int count, int seconds = 20)
        {
            List<FrameRef> frames = new List<FrameRef>();
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (frames.Count < count && DateTime.UtcNow < end)
            {
                FrameRef frame = queue.Dequeue(200);
                if (frame != null)
                {
                    frames.Add(frame);
                }
            }

            return frames;
        }

        private static byte[] Bytes(RawFrameWrapper frame)
        {
            var data = frame.UndecodedRefData;
            return data.GetArray().Skip(data.GetOffset()).Take(data.GetLength()).ToArray();
        }

        [Fact]
        public void RtspH264CameraFillsTheAttachedQueuesOfItsChannel()
        {
            Assert.Equal("Basic", Registry.PluginsMap[GenericDeviceTypes.RtspCamera].PluginName);
            Assert.Equal(DevType_Capabilities.SupportsCameras | DevType_Capabilities.SupportsAlternativeVideoStream | DevType_Capabilities.GettingCapabilitiesSupports,
                Registry.PluginsMap[GenericDeviceTypes.RtspCamera].Flags);
            Assert.Empty(Registry.SoundStreamsWorkInfo[GenericDeviceTypes.RtspCamera]);
            byte[] video = CameraKitHost.H264();
            List<byte[]> units = StandInCamera.SplitAnnexB(video);
            using (StandInCamera camera = new StandInCamera(video, null, "admin", "secret"))
            using (RealTimeCameraChannel channel = OpenChannel(CameraKitHost.RtspChannel(camera)))
            {
                FrameQueue all = new FrameQueue(100);
                FrameQueue limited = new FrameQueue(100);
                FrameQueue free = new FrameQueue(10);
                for (int i = 0; i < 3; i++)
                {
                    free.Enqueue(new FrameRef(new RawFrameWrapper[0], Guid.Empty));
                }

                // Auto-start off: attaching opens nothing on the camera.
                channel.DisableAutoStart(ChannelStreamTypes.MainVideo);
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, all, null);
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, limited, free);
                Assert.Empty(camera.RtspMethods);

                channel.EnableAutoStart(ChannelStreamTypes.MainVideo);
                List<FrameRef> frames = Wait(all, 12);
                Assert.Equal(12, frames.Count);
                Assert.All(frames, f => Assert.Equal(channel.ChannelId, f.SrcId));
                // In order within one sequence; a P picture comes with the pictures since its key picture.
                Assert.Equal(Enumerable.Range((int)frames[0].FrameWrapper.Id.NumInSeq, 12), frames.Select(f => (int)f.FrameWrapper.Id.NumInSeq));
                Assert.All(frames, f => Assert.IsAssignableFrom<RawH264IFrame>(f.FrameWithDepends[0].Frame));
                Assert.All(frames, f => Assert.Equal(f.FrameWithDepends.Length - 1, f.FrameWrapper.DependenciesCount));
                // Each picture is the camera's picture: its slice is one of the stream's units, byte for byte.
                Assert.All(frames, f => Assert.Contains(units, u => u.SequenceEqual(StandInCamera.SplitAnnexB(Bytes(f.FrameWrapper)).Last())));
                Assert.Contains(frames, f => f.FrameWrapper.Frame is RawH264PFrame);

                // The queue with a free-frames queue got a frame per free item only.
                Assert.Equal(3, Wait(limited, 4, 1).Count);
                Assert.True(channel.DroppedFrames > 0);

                channel.FullStopReceivingFrames();
                Assert.True(SpinWait.SpinUntil(() => camera.RtspMethods.Contains("TEARDOWN"), 5000), string.Join(",", camera.RtspMethods));
                Thread.Sleep(300);
                while (all.Dequeue(0) != null)
                {
                }

                Thread.Sleep(500);
                Assert.Null(all.Dequeue(0));
            }
        }

        [Fact]
        public void HttpMjpegCameraFillsTheQueueWithItsPictures()
        {
            byte[] jpegs = CameraKitHost.Mjpeg();
            List<byte[]> pictures = StandInCamera.SplitJpegs(jpegs);
            using (StandInCamera camera = new StandInCamera(null, jpegs))
            using (RealTimeCameraChannel channel = OpenChannel(new SecChannel { Id = Guid.NewGuid(), DevTypeId = GenericDeviceTypes.MjpegCamera, Ip = "127.0.0.1:" + camera.HttpPort }))
            {
                DataQueue<FrameRef> queue = new DataQueue<FrameRef>(100);
                // A worker's queue (the form the server's streaming to clients attaches) starts the stream too.
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, Guid.NewGuid(), queue);
                List<FrameRef> frames = Wait(queue, pictures.Count);

                Assert.Equal(pictures.Count, frames.Count);
                Assert.All(frames, f => Assert.IsType<RawMJPEGFrame>(f.FrameWrapper.Frame));
                Assert.All(frames, f => Assert.Single(f.FrameWithDepends));
                Assert.All(frames, f => Assert.Contains(pictures, p => p.SequenceEqual(Bytes(f.FrameWrapper))));
                Assert.Equal(StreamState.Running, channel.State.GetStreamState(ChannelStreamTypes.MainVideo));
            }
        }
    
        private sealed class CameraCalls : ICameraService
        {
            public readonly List<string> Calls = new List<string>();

            public event Action<ChannelStreamTypes, Gardalor.Frames.RawFrame> FrameReceived;

            public void Send(ChannelStreamTypes streamType, Gardalor.Frames.RawFrame frame) => FrameReceived?.Invoke(streamType, frame);

            public object CreatePTZController() => null;

            public object CreateAnalyticEventsService() => null;

            public static string Call(string verb, ChannelStreamTypes streamType) => verb + " " + (int)streamType;

            public void StartStream(ChannelStreamTypes streamType) => Calls.Add(Call("start", streamType));

            public void StopStream(ChannelStreamTypes streamType) => Calls.Add(Call("stop", streamType));

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// The channel's stream rules: a stream opens on start (auto-start off) and only then delivers; a P picture
        /// before the first key picture is dropped, later ones carry the pictures since the key picture; frames
        /// of a stream not opened go nowhere; a disabled stream is closed, gets no frames and does not start
        /// again; a device type no driver serves has no camera service.
        /// </summary>
        [Fact]
        public void StreamsOpenCloseAndNumberFramesByTheChannelsRules()
        {
            Assert.Throws<NotSupportedException>(() => Registry.CreateCameraService(new SecChannel { DevTypeId = Guid.NewGuid() }));
            CameraCalls camera = new CameraCalls();
            using (RealTimeCameraChannel channel = new RealTimeCameraChannel(new SecChannel { Id = Guid.NewGuid() }) { CameraService = camera })
            {
                FrameQueue queue = new FrameQueue(10);
                channel.DisableAutoStart(ChannelStreamTypes.MainVideo);
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, queue, null);
                channel.AttachFrameQueue(ChannelStreamTypes.MainSound, new FrameQueue(10), null);
                Assert.Equal(new[] { CameraCalls.Call("start", ChannelStreamTypes.MainSound) }, camera.Calls);
                camera.Send(ChannelStreamTypes.MainVideo, new RawH264IFrame());
                channel.StartReceivingFrames(ChannelStreamTypes.MainVideo);
                camera.Send(ChannelStreamTypes.MainVideo, new RawH264PFrame());
                camera.Send(ChannelStreamTypes.MainVideo, new RawH264IFrame());
                camera.Send(ChannelStreamTypes.MainVideo, new RawH264PFrame());
                camera.Send(ChannelStreamTypes.MainVideo, new RawH264PFrame());
                camera.Send(ChannelStreamTypes.AlternativeVideo, new RawH264IFrame());

                List<FrameRef> frames = queue.DequeueAll(0);
                Assert.Equal(new[] { 1, 2, 3 }, frames.Select(f => f.FrameWithDepends.Length));
                Assert.Equal(new long[] { 0, 1, 2 }, frames.Select(f => f.FrameWrapper.Id.NumInSeq));
                Assert.Equal(frames[1].FrameWithDepends[0].Id, frames[1].FrameWrapper.PrevFrameId);

                channel.DisableStreamType(ChannelStreamTypes.MainVideo);
                camera.Send(ChannelStreamTypes.MainVideo, new RawH264IFrame());
                channel.StartReceivingFrames(ChannelStreamTypes.MainVideo);
                channel.FullStopReceivingFrames();
                Assert.Null(queue.Dequeue(0));
                Assert.Equal(new[] { CameraCalls.Call("start", ChannelStreamTypes.MainSound), CameraCalls.Call("start", ChannelStreamTypes.MainVideo),
                    CameraCalls.Call("stop", ChannelStreamTypes.MainVideo), CameraCalls.Call("stop", ChannelStreamTypes.MainSound) }, camera.Calls);
            }
        }
    }
}
