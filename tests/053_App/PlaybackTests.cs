extern alias app053;
extern alias rp055;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using app053::App.Archiving;
using app053::AppServices;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using AppServices;
using ServiceHosting;
using Xunit;

namespace Tests.ClientServiceLayer
{
    /// <summary>
    /// Playback: the module's receiver factory (053 RemoteArchiveReceiverFactory) plays a channel's
    /// archive from a loopback server answering as 055's fragments and archive-frames processors.
    /// </summary>
    [Collection("053 client session")]
    public class PlaybackTests
    {
        private static void Serve(TcpListener listener, DateTime t0, ConcurrentQueue<object> requests)
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() =>
                {
                    using (client)
                    {
                        try
                        {
                            var stream = client.GetStream();
                            stream.ReadTimeout = 10000;
                            if (!RequestFraming.TryReadObject(stream, out var request))
                                return;
                            requests.Enqueue(request);
                            if (request is rp055::ServerCore.GetFragmentsRudeRequest rude)
                            {
                                // The main archive has a fragment around the time; the compressed one none.
                                RequestFraming.WriteObject(stream, rude.ArchiveType != ArchiveTypes.Main ? new VideoFragment[0] : new[]
                                {
                                    new VideoFragment(Guid.NewGuid(), new FrameLink(rude.ChannelId, t0.AddMinutes(-1), null), new FrameLink(rude.ChannelId, t0.AddMinutes(1), null))
                                });
                            }
                            else if (request is rp055::ServerCore.ArchiveFramesRequest frames)
                            {
                                // A sound batch end with no sound yet, three frames, each with its link and its picture bytes, a batch end, then the archive's end.
                                var channel = frames.ReceiverParams.ChannelId;
                                RequestFraming.WriteObject(stream, new ServerTransferDataSplitter(channel, false, null));
                                for (var i = 0; i < 3; i++)
                                {
                                    RequestFraming.WriteObject(stream, RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawH264IFrame { TimeStamp = t0.AddSeconds(i) }));
                                    RequestFraming.WriteObject(stream, new FrameLink(channel, t0.AddSeconds(i), new byte[] { (byte)i }));
                                    RequestFraming.WriteObject(stream, new byte[] { 0, 0, 0, 1, 0x65, (byte)i });
                                }
                                RequestFraming.WriteObject(stream, new ServerTransferDataSplitter(channel, true, null));
                                RequestFraming.WriteObject(stream, new ServerTransferDataSplitter(channel, true, true));
                            }
                            RequestFraming.WriteEnd(stream);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }) { IsBackground = true }.Start();
            }
        }

        [Fact]
        public void Playback_FramesOfTheArchiveWithRecordsAtTheTime()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var t0 = DateTime.UtcNow.AddHours(-1);
            var requests = new ConcurrentQueue<object>();
            new Thread(() => Serve(listener, t0, requests)) { IsBackground = true }.Start();
            try
            {
                var urls = new ServerUrls("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                AppSession.Start(new ClientSession(urls.LocalUrl, AuthInfo.CreateFromStrings("op", "pw")));
                var host = ServiceHostFactory.Start<ServiceModuleStartTests.ClientHost>(
                    new ServiceHosting.ServiceHost(new ServiceModuleStartTests.Handler(), new ServiceModuleStartTests.Service()), new StartupArguments(new string[0], false));
                var factory = (RemoteArchiveReceiverFactory)host.GetServiceProvider().GetService<IArchiveFramesReceiverFactory>();

                Guid channelId = Guid.NewGuid(), sessionId = Guid.NewGuid();
                var parameters = new ArchiveFramesReceiverParams(Guid.NewGuid(), channelId, new FrameLink(channelId, t0, null), null, sessionId,
                    true, 1.0, false, false, false, false, SearchTypes.Nearest, true);
                var sender = new FrameSender(16);
                var receiver = factory.CreateReceiver(parameters, sender, 8, null, urls);
                receiver.Start();
                try
                {
                    // The archives of the server are asked their fragments at the time; the main archive (the one with
                    // records there) is played: its frames come as one batch with the last frame's link, then the end.
                    var batch = sender.Take(20000);
                    Assert.NotNull(batch);
                    Assert.Equal(sessionId, batch.SessionId);
                    Assert.Equal(FrameTypes.Video, batch.FrameType);
                    Assert.Equal(3, batch.Frames.FrameWithDepends.Length);
                    Assert.Equal(t0.AddSeconds(2), batch.LastLink.Timestmp);
                    Assert.Equal(new byte[] { 0, 0, 0, 1, 0x65, 1 }, batch.Frames.FrameWithDepends[1].Frame.UndecodedRefData.GetPixels());
                    var end = sender.Take(10000);
                    Assert.True(end.IsEnd);
                    Assert.True(SpinWait.SpinUntil(() => sender.Completed == true, 10000));

                    var rude = requests.OfType<rp055::ServerCore.GetFragmentsRudeRequest>().ToList();
                    Assert.Equal(new[] { ArchiveTypes.Main, ArchiveTypes.NewCompressed }, rude.Select(r => r.ArchiveType).OrderBy(t => t).ToArray());
                    var asked = requests.OfType<rp055::ServerCore.ArchiveFramesRequest>().First();
                    Assert.Equal(ArchiveTypes.Main, asked.ArchiveType);
                    Assert.Equal(channelId, asked.ChannelId);
                    Assert.Equal(t0, asked.ReceiverParams.VideoLink.Timestmp);
                    Assert.Equal(8, asked.MaxBufferedVideoFrames);
                    Assert.Equal("op", asked.AuthInfo.UserName);
                }
                finally
                {
                    receiver.Stop();
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
