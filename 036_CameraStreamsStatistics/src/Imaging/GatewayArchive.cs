using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;

namespace Imaging
{
    /// <summary>The archive of the gateway's channels as a client (its credentials) may read it.</summary>
    public interface IArchiveProvider
    {
        ServerArchive GetArchive(AuthInfo authInfo);
    }

    /// <summary>
    /// The archive of the gateway's channels, kept by the servers that have them: each question goes to the
    /// channel's server (the one the config binds it to, else the gateway's own server on loopback) over
    /// its request port as the server's typed request, with the client's credentials.
    /// </summary>
    public class ServerArchive : IArchiveProvider
    {
        private readonly ICommonConfigReader _configReader;

        public ServerArchive(ICommonConfigReader configReader)
        {
            _configReader = configReader;
        }

        public ServerArchive GetArchive(AuthInfo authInfo) => this;

        /// <summary>
        /// The recorded fragments of the channel between two times (at most max), as its server finds them
        /// (GetFragmentsIntervalRequest); null when the config names no server for the channel. An error
        /// the server answers is thrown.
        /// </summary>
        public List<VideoFragment> GetOriginalFragments(Guid channelId, DateTime fromTime, DateTime toTime, int max, AuthInfo authInfo)
        {
            var server = new ChannelsConfigReader(_configReader).ExtractProxyConnectionParameters(channelId);
            if (server == null)
                return null;
            var fragments = new List<VideoFragment>();
            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(server.Host, server.Port).Wait(5000))
                    throw new TimeoutException("Connecting to the server " + server.Host + ":" + server.Port + " timed out");
                var stream = client.GetStream();
                stream.ReadTimeout = 30000;
                Gardalor.Network.RequestFraming.WriteObject(stream, new ServerCore.GetFragmentsIntervalRequest
                {
                    ChannelId = channelId, AuthInfo = authInfo, FromTime = fromTime, ToTime = toTime, MaxObjectsNum = max
                });
                object answer;
                while (Gardalor.Network.RequestFraming.TryReadObject(stream, out answer))
                {
                    if (answer is Exception error)
                        throw error;
                    if (answer is VideoFragment[] found)
                        fragments.AddRange(found);
                }
            }
            return fragments;
        }

        /// <summary>
        /// Plays the channel's recorded frames from its server over the client's connection (055's ArchiveFramesRequest
        /// with the receiver parameters given), handing each frame to onFrame with its picture bytes put back (they
        /// follow the frame's link as a byte[], as 045's replication client reads them), until the server ends its
        /// answer; false when the config names no server for the channel. An error answered is thrown.
        /// </summary>
        public bool ReadFrames(ArchiveFramesReceiverParams receiverParams, AuthInfo authInfo, TcpClient client, Action<Gardalor.RealTimeFrameProviding.FrameRef> onFrame)
        {
            var server = new ChannelsConfigReader(_configReader).ExtractProxyConnectionParameters(receiverParams.ChannelId);
            if (server == null)
                return false;
            if (!client.ConnectAsync(server.Host, server.Port).Wait(5000))
                throw new TimeoutException("Connecting to the server " + server.Host + ":" + server.Port + " timed out");
            var stream = client.GetStream();
            Gardalor.Network.RequestFraming.WriteObject(stream, new ServerCore.ArchiveFramesRequest
            {
                ChannelId = receiverParams.ChannelId, AuthInfo = authInfo, ReceiverParams = receiverParams, MaxBufferedVideoFrames = 8,
                ArchiveType = Gardalor.NewArchive.ArchiveTypes.Video
            });
            Gardalor.RealTimeFrameProviding.RawFrameWrapper frame = null;
            object answer;
            while (Gardalor.Network.RequestFraming.TryReadObject(stream, out answer))
            {
                if (answer is Exception error)
                    throw error;
                if (answer is byte[] bytes && frame?.Frame != null)
                    frame.Frame.UndecodedRefData = EventStreamChunkFactory.Create(bytes);
                if (!(answer is Gardalor.RealTimeFrameProviding.RawFrameWrapper next))
                    continue;
                if (frame != null)
                    onFrame(new Gardalor.RealTimeFrameProviding.FrameRef(frame, receiverParams.ChannelId));
                frame = next;
            }
            if (frame != null)
                onFrame(new Gardalor.RealTimeFrameProviding.FrameRef(frame, receiverParams.ChannelId));
            return true;
        }
    }
}
