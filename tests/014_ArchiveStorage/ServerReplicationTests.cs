extern alias rp055;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ArchiveStorage;
using CommonTools.DataQueue;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.Frames.Video;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using ArchiveKey = ArchiveCommon.ArchiveKey;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;
using MediaTypes = Gardalor.NewArchive.MediaTypes;

namespace Tests.ArchiveStorage
{
    public partial class ArchiveStorageTests
    {
        /// <summary>
        /// The server's replication service (045, started by the server outside LicenseError; a keyless running
        /// server refuses it) in process: the config binds the channel to a peer server and replicates it to this
        /// one; the peer answers on its request port the archive info and archive frames requests as 055's
        /// processors do (the archive's server info, 055's FrameReceiver over its archive). The service keeps
        /// the peer's info and its replication task writes the peer's recording into this archive.
        /// </summary>
        [Fact]
        public void TheServersReplicationServiceCopiesAPeersArchiveOverItsRequestPort()
        {
            var peerDrive = NewDrive("peer");
            SetUp(config, settings, peerDrive);
            var peer = Start(peerDrive, false);
            var recording = peer.CreateArchiveTask(ArchiveTypes.Video, channel);
            for (var i = 0; i < 20; i++)
                Assert.True(recording.TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(new ArchiveKeys.ChunkBytes(new byte[100])) { TimeStamp = T0.AddMilliseconds(200 * i) })));
            Assert.True(peer.StopWorker(20000));
            peer = Start(peerDrive, false);

            var localDrive = NewDrive("local");
            var localConfig = new ArchiveConfig { FirebirdConfig = { Password = config.FirebirdConfig.Password } };
            SetUp(localConfig, settings, localDrive);
            var local = Start(localDrive, false, localConfig);
            var replicationServer = new HostCore { Participation = true };
            replicationServer.Settings.archiveDrivesList.Add(localDrive);
            ArchiveCommon.ArchiveTimeSourceProvider.SetCore(replicationServer);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() => ServePeer(listener, peer)) { IsBackground = true }.Start();
            var peerServer = new SecServer { Id = Guid.NewGuid(), Name = "Peer", Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            var thisServer = new SecServer { Id = Guid.NewGuid(), Name = "Replica", IsReplicationServer = true,
                ReplicationSheduler = new ReplicationSheduler { IsActive = true, StartTime = DateTime.Today, IsDay1 = true, IsDay2 = true, IsDay3 = true, IsDay4 = true, IsDay5 = true, IsDay6 = true, IsDay7 = true } };
            var common = new CommonConfig { Servers = { peerServer, thisServer } };
            common.ChannelsConfig.AddChannel(null, new SecChannel { Id = channel, Name = "Camera 1" });
            common.ChannelsBindings[channel] = new ChannelBindings { ServerId = peerServer.Id, ReplicationServerId = thisServer.Id };

            var service = new App.Client.ReplicationService { Archive = () => local };
            var current = common;
            service.Start(thisServer.Id, () => current, null);
            var last = T0.AddMilliseconds(200 * 19);
            try
            {
                Assert.True(Wait(() => local.GetArchiveCollection().GetLastFrameTime(channel, ArchiveTypes.Video, MediaTypes.Frames) >= last, 30000));
                Assert.NotNull(service.GetReplicationServerInfos()[peerServer.Id].MaxArchiveTime);
            }
            finally
            {
                listener.Stop();
                current = new CommonConfig(); // the channel leaves the config: the service's next look ends its task
            }
            Assert.True(local.StopWorker(20000));

            var reloaded = Start(localDrive, false, localConfig);
            var key = new ArchiveKey(ArchiveTypes.Video, MediaTypes.Video, channel);
            using (var source = reloaded.GetEventReader(key))
            using (var read = source.CreateReader(T0.AddSeconds(0.1), Gardalor.NewArchive.SearchTypes.NearestIFrame))
            using (var reader = reloaded.CreateFrameReader(read, key))
            {
                var frames = reader.ReadRawFrames(new ArchiveCommon.ChunkRequest { Count = 30 }, out _);
                Assert.Equal(Enumerable.Range(0, 20).Select(i => T0.AddMilliseconds(200 * i)), frames.Select(c => c.Chunk.TimeStamp));
                Assert.All(frames, c => Assert.Equal(100, c.Chunk.UndecodedRefData.GetPixels().Length));
            }
        }

        /// <summary>The peer's request port: one request per connection, answered as 055's processors answer it.</summary>
        private static void ServePeer(TcpListener listener, ArchiveManager peer)
        {
            try
            {
                while (true)
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        RequestFraming.TryReadObject(stream, out var request);
                        if (request is rp055::ServerCore.ArchiveServerInfoRequest infoRequest && peer.TryGetServerInfo(true, infoRequest.ArchiveChannelType, out var info))
                            RequestFraming.WriteObject(stream, info);
                        if (request is rp055::ServerCore.ArchiveFramesRequest framesRequest)
                        {
                            var queue = new DataQueue<object>(2048);
                            byte[] bytes = null;
                            var reader = new rp055::ServerCore.FrameReceiver(new rp055::Gardalor.ClientServer.FrameReceiverSource(peer), framesRequest.ReceiverParams, queue,
                                framesRequest.MaxBufferedVideoFrames, framesRequest.ArchiveType);
                            reader.StartSendingArchiveFrames();
                            for (var waited = 0; waited < 20000 && (reader.IsSending || queue.Count > 0); waited += 10)
                                foreach (var item in queue.DequeueAll(10) ?? Enumerable.Empty<object>()) // null while nothing is queued
                                {
                                    RequestFraming.WriteObject(stream, item);
                                    // As 055's processor: the frame's bytes (not serialized with it) after its link.
                                    if (item is RawFrameWrapper frame)
                                        bytes = frame.Frame?.UndecodedRefData?.GetPixels();
                                    else if (item is FrameLink && bytes != null)
                                    {
                                        RequestFraming.WriteObject(stream, bytes);
                                        bytes = null;
                                    }
                                }
                            reader.Release();
                        }
                        RequestFraming.WriteEnd(stream);
                    }
                }
            }
            catch (Exception)
            {
                // The listener stopped.
            }
        }
    }
}
