using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AppServices;
using Contracts;
using FrameDecoding;
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.DecodingSystem;
using Gardalor.Frames.Video;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using ServiceHosting;
using Tests.FrameDecoding;
using Xunit;
using FrameRef = global::Gardalor.RealTimeFrameProviding.FrameRef;

namespace Tests.DecodingServerHost
{
    public class DecodingServerProcessTests
    {
        /// <summary>A client program: the decoding module (033) and a channel config with no channels.</summary>
        public class ClientModule : HostModule
        {
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
            {
                modules.AddModule<DecodingModule2>();
            }

            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddSingleton<Gardalor.Config.IChannelsConfigReader, FrameObjectsTests.NoChannels>();
            }
        }

        class Service : ServiceProcessDescription { public Service() : base("DecodingClientTest") { } }

        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(AppServices.CommandRequest request) { }
            public void Release() { }
        }

        /// <summary>A camera's raw frames: the queue the decoding attaches gets what the test writes.</summary>
        class Camera : Gardalor.RealTimeFrameProviding.IRawFramesProvider
        {
            public volatile IQueueWriter<FrameRef> Queue;
            public Guid SourceId { get; } = Guid.NewGuid();
            public void AttachFrameQueue(ChannelStreamTypes streamType, Guid queueId, IQueueWriter<FrameRef> queue) { Queue = queue; }
            public void DetachFrameQueue(ChannelStreamTypes streamType, Guid queueId) { Queue = null; }
        }

        class NoProviders : IRawFramesProviderSource
        {
            public Gardalor.RealTimeFrameProviding.IRawFramesProvider GetProvider(Guid sourceId) => null;
        }

        /// <summary>The processes running the decoding-server program, by their command line.</summary>
        static Process[] Servers()
        {
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(id => id.All(char.IsDigit)).Select(id => {
                try {
                    return File.ReadAllText("/proc/" + id + "/cmdline").Split('\0').Any(a => a.EndsWith(Gardalor.Decoders.DecodingServerFiles.ExecutableName))
                        ? Process.GetProcessById(int.Parse(id)) : null;
                }
                catch (Exception) {
                    return null;
                }
            }).Where(p => p != null).ToArray();
        }

        static bool WaitUntil(Func<bool> condition, int milliseconds)
        {
            var clock = Stopwatch.StartNew();
            while (!condition()) {
                if (clock.ElapsedMilliseconds > milliseconds)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>A camera's key frame (H.264: the parameter sets before the IDR picture are the init data), new each call.</summary>
        static Func<FrameRef> Frames(string codec, string color, Guid channel)
        {
            byte[] stream = codec == "h264" ? FrameSamples.H264(320, 240, color) : FrameSamples.Mjpeg(320, 240, color, "yuvj422p");
            int idr = 0;
            while (codec == "h264" && !(stream[idr] == 0 && stream[idr + 1] == 0 && stream[idr + 2] == 1 && (stream[idr + 3] & 0x1F) == 5))
                idr++;
            return () => {
                var frame = RawFrameWrapper.CreateFromRawFrame(codec == "h264"
                    ? (Gardalor.Frames.RawFrame)new RawH264IFrame(ArrayConverter.CreateWithoutCopy(stream), stream.Take(idr).ToArray())
                    : new RawMJPEGFrame(ArrayConverter.CreateWithoutCopy(stream)));
                frame.Id = new FrameId { SeqId = Guid.NewGuid(), NumInSeq = 0 };
                frame.TimeStamp = DateTime.UtcNow;
                return new FrameRef(frame, channel);
            };
        }

        [Fact]
        public void AClientKeepsTheDecodingServerProgramRunningWhichDecodesItsH264AndMjpegFramesAndStopsForABuiltInServerOrNoClient()
        {
            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Gardalor.Decoders.DecodingServerFiles.ExecutableName);
            Assert.True(File.Exists(program), program);
            Assert.True(WaitUntil(() => !AppMutexChecker.IsAppRunning("DecodingServerAppMutex"), 15000), "a decoding server from before still runs");

            var host = ServiceHostFactory.Start<ClientModule>(new ServiceHost(new Handler(), new Service()), new StartupArguments(new[] { "exe" }, true));
            var client = (global::FrameDecoding.DecodingServerHost)host.GetServiceProvider().GetService<IStreamsService>();
            Process[] started = new Process[0];
            bool stopped = false;
            try {
                // the client's watch starts the server program, which takes its single-instance lock
                Assert.True(WaitUntil(() => AppMutexChecker.IsAppRunning("DecodingServerAppMutex"), 30000), "server started");
                Assert.True(WaitUntil(() => (started = Servers()).Length > 0, 30000), "server process");
                Assert.DoesNotContain(started, p => p.Id == Process.GetCurrentProcess().Id);

                // a second instance finds the lock taken and ends at once
                using (var second = Process.Start(new ProcessStartInfo("mono", "\"" + program + "\" -c") { UseShellExecute = false, RedirectStandardInput = true })) {
                    Assert.True(second.WaitForExit(20000));
                    Assert.Equal(0, second.ExitCode);
                }
                Assert.True(AppMutexChecker.IsAppRunning("DecodingServerAppMutex"));

                // a server that dies is started again by the client's watch
                foreach (var process in started)
                    process.Kill();
                Assert.True(WaitUntil(() => !AppMutexChecker.IsAppRunning("DecodingServerAppMutex"), 10000), "server killed");
                Assert.True(WaitUntil(() => AppMutexChecker.IsAppRunning("DecodingServerAppMutex"), 30000), "server started again");
                Assert.True(WaitUntil(() => (started = Servers()).Length > 0, 30000), "server process");

                // an H.264 camera and an MJPEG one (4:2:2, as cameras send it), each with its subscriber
                foreach (var codec in new[] { "h264", "mjpeg" }) {
                    var camera = new Camera();
                    var subscriber = new DecoderSubscriber(Guid.NewGuid(), VideoRequiredTypes.ImageBgrBuffer);
                    subscriber.Parameters.PostDecodingParameters = new VideoConvertorParameters { ScaledWidth = 160, ScaledHeight = 120 };
                    var pictures = new System.Collections.Concurrent.ConcurrentQueue<Tuple<int, int, byte[]>>();
                    var decoded = client.GetDecodingServer().OpenRotatedStream(camera, ChannelStreamTypes.MainVideo, subscriber);
                    decoded.AddFrameHandler((status, frame) => {
                        if (status == DecodedFrameStatus.Success && frame is DecodedVideoFrame picture)
                            pictures.Enqueue(Tuple.Create(picture.Width(), picture.Height(), picture.Data()));
                    });

                    foreach (var color in new[] { "red", "blue" }) {
                        Func<byte[], bool> isColor = bgr => color == "red" ? bgr[0] < 40 && bgr[2] > 200 : bgr[0] > 200 && bgr[2] < 40;
                        Func<FrameRef> frames = Frames(codec, color, camera.SourceId);
                        // frames go on until the channel has reached the server and its picture is back
                        Assert.True(WaitUntil(() => {
                            camera.Queue?.Enqueue(frames());
                            Thread.Sleep(200);
                            return pictures.Any(p => isColor(p.Item3));
                        }, 60000), codec + " " + color + " picture back from the server");
                        var back = pictures.Last(p => isColor(p.Item3));
                        Assert.Equal(160, back.Item1);
                        Assert.Equal(120, back.Item2);
                        Assert.Equal(160 * 120 * 3, back.Item3.Length);
                    }
                    decoded.Dispose();
                }

                // a client's built-in server makes the program stop even while clients run
                var embedded = (IDisposable)new FrameDecodingServerFactory(new ChannelFrameFactory(
                    new FFmpegDecoderFactory(new CameraStreamsInfoList(), new SoftwareRendering()), new FrameObjectsTests.NoChannels())).CreateServer(new NoProviders());
                try {
                    Assert.True(WaitUntil(() => started.All(p => { p.Refresh(); return p.HasExited; }), 20000), "server stopped for the built-in one");
                }
                finally {
                    embedded.Dispose();
                }
                Assert.True(WaitUntil(() => AppMutexChecker.IsAppRunning("DecodingServerAppMutex"), 30000), "server started again");
            }
            finally {
                client.Dispose();
                // without a client the server stops itself (checked every 5 s) and gives its lock back
                stopped = WaitUntil(() => Servers().Length == 0, 30000);
                foreach (var process in Servers())
                    process.Kill();
            }
            Assert.True(stopped, "server stopped without clients");
            Assert.False(AppMutexChecker.IsAppRunning("DecodingServerAppMutex"));
        }
    }
}
