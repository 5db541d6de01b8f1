using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using AgentCore;
using ArchiveEpisodesAgent.WebSockets;
using Gardalor;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ReusableStorages;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Tests.EpisodesAgent
{
    public class ArchiveEpisodesAgentTests : IClassFixture<AgentFixture>
    {
        private readonly AgentFixture _agent;

        public ArchiveEpisodesAgentTests(AgentFixture agent)
        {
            _agent = agent;
        }

        private static RawFrameWrapper MakeFrame(int i)
        {
            var bytes = Enumerable.Range(0, 100 + i).Select(b => (byte)(b * 7 + i)).ToArray();
            var frame = RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(new ReferencedBytes(new ReusableArraySegment<byte>(bytes))));
            frame.TimeStamp = new DateTime(2026, 1, 2, 3, 4, i, DateTimeKind.Utc);
            frame.Id = new FrameId { SeqId = Guid.NewGuid(), NumInSeq = i };
            return frame;
        }

        private static void AssertSameFrame(RawFrameWrapper expected, RawFrameWrapper actual)
        {
            Assert.Equal(expected.TimeStamp, actual.TimeStamp);
            Assert.Equal(expected.Id, actual.Id);
            Assert.Equal(expected.EncodingFormat, actual.EncodingFormat);
            Assert.IsType<RawH264IFrame>(actual.Frame);
            Assert.Equal(expected.UndecodedRefData.Buffer.AsSpan(expected.UndecodedRefData.Offset, expected.UndecodedRefData.Length).ToArray(),
                actual.UndecodedRefData.Buffer.AsSpan(actual.UndecodedRefData.Offset, actual.UndecodedRefData.Length).ToArray());
        }

        private static async Task<CommandEnvelope> ReceiveUntilAsync(ClientWebSocket socket, Func<CommandEnvelope, bool> match)
        {
            while (true)
            {
                var envelope = await AgentFixture.ReceiveEnvelopeAsync(socket);
                if (match(envelope))
                    return envelope;
            }
        }

        [Fact]
        public async Task UploadedEpisodeComesBackTheSameThroughTheArchiveHub()
        {
            using var socket = await _agent.ConnectAsync();
            long episodeId = 4711;
            var uploadId = Guid.NewGuid();
            var frames = Enumerable.Range(0, 5).Select(MakeFrame).ToArray();

            var start = Guid.NewGuid();
            await AgentFixture.SendCommandAsync(socket, new { requestId = start, commandType = 30, EpisodeId = episodeId, UploadId = uploadId, MessageCode = 0 });
            var ack = await AgentFixture.ReceiveEnvelopeAsync(socket);
            Assert.Equal((start, MessageCode.OkWithEmptyBody), (ack.GetRequestId(), ack.GetMessageCode()));
            foreach (var frame in frames)
                await socket.SendAsync(FrameSerializer.Serialize(frame, uploadId), WebSocketMessageType.Binary, true, CancellationToken.None);
            await AgentFixture.SendCommandAsync(socket, new { requestId = Guid.NewGuid(), commandType = 30, EpisodeId = episodeId, UploadId = uploadId, MessageCode = 1 });

            var uploaded = await ReceiveUntilAsync(socket, e => e.GetMessageCode() == MessageCode.OkWithJsonBody);
            using (var status = JsonDocument.Parse(uploaded.GetPayload()))
            {
                Assert.Equal(uploadId, status.RootElement.GetProperty("UploadId").GetGuid());
                Assert.Equal(0, status.RootElement.GetProperty("UploadStatus").GetInt32()); // SuccessfullyUploaded
            }

            var downloadId = Guid.NewGuid();
            await AgentFixture.SendCommandAsync(socket, new { requestId = Guid.NewGuid(), commandType = 31, EpisodeId = episodeId, DownloadId = downloadId, MessageCode = 1, BufferedReadPortion = 16 });
            var downloaded = new System.Collections.Generic.List<RawFrameWrapper>();
            while (true)
            {
                var message = await AgentFixture.ReceiveAsync(socket);
                if (message.Take(4).SequenceEqual(FrameSerializer.Header))
                {
                    var (id, frame) = FrameSerializer.Deserialize(message);
                    Assert.Equal(downloadId, id);
                    downloaded.Add(frame);
                    continue;
                }
                var envelope = MessageFrameCodec.Decode(message);
                if (envelope.GetMessageCode() != MessageCode.OkWithJsonBody)
                    continue;
                using var status = JsonDocument.Parse(envelope.GetPayload());
                Assert.Equal(downloadId, status.RootElement.GetProperty("DownloadId").GetGuid());
                Assert.Equal(1, status.RootElement.GetProperty("ArchiveEpisodeDownloadStatus").GetInt32()); // EndOfEpisode
                break;
            }
            Assert.Equal(frames.Length, downloaded.Count);
            for (var i = 0; i < frames.Length; i++)
                AssertSameFrame(frames[i], downloaded[i]);
        }

        [Fact]
        public async Task FramesStoredPastTheFullBufferWaitForTheReaderAndNoneIsLost()
        {
            var router = new RawFrameRouter();
            var uploadId = Guid.NewGuid();
            var enumerator = router.GetFrameEnumerator(uploadId);
            var frame = MakeFrame(1);
            var pushing = Task.Run(async () =>
            {
                for (var i = 0; i < 2100; i++)
                    await router.StoreFrame(uploadId, frame);
                await router.StoreFrame(uploadId, new AlternateRawFrame());
            });
            // The buffer's 2048 frames are stored before the reader starts.
            await Task.WhenAny(pushing, Task.Delay(500));
            var read = 0;
            while (await enumerator.MoveNextAsync())
                read++;
            await pushing;
            Assert.Equal(2100, read);
        }

        [Fact]
        public async Task DownloadEndsWithAnErrorStatusWhenTheArchiveStreamFails()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var hubUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(hubUrl);
            builder.Services.AddSignalR().AddMessagePackProtocol();
            await using var hub = builder.Build();
            hub.MapHub<FailingArchiveHub>("/hub");
            await hub.StartAsync();

            using var socket = new ClientWebSocket();
            socket.Options.SetRequestHeader("LtaUrl", hubUrl);
            socket.Options.SetRequestHeader("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(AgentFixture.Credentials)));
            await socket.ConnectAsync(_agent.AgentUrl, CancellationToken.None);
            var downloadId = Guid.NewGuid();
            await AgentFixture.SendCommandAsync(socket, new { requestId = Guid.NewGuid(), commandType = 31, EpisodeId = 1, DownloadId = downloadId, MessageCode = 1, BufferedReadPortion = 16 });
            var end = await ReceiveUntilAsync(socket, e => e.GetMessageCode() == MessageCode.OkWithJsonBody);
            using var status = JsonDocument.Parse(end.GetPayload());
            Assert.Equal(downloadId, status.RootElement.GetProperty("DownloadId").GetGuid());
            Assert.Equal(4, status.RootElement.GetProperty("ArchiveEpisodeDownloadStatus").GetInt32()); // UnknownError
        }

        /// <summary>An archive whose episode stream fails on the server.</summary>
        public class FailingArchiveHub : Microsoft.AspNetCore.SignalR.Hub
        {
            public async System.Collections.Generic.IAsyncEnumerable<ArchiveHubStandIn.FrameDto> DownloadArchiveEpisode(Guid downloadId, long episodeId,
                DateTime lastFrameTime, ArchiveHubStandIn.ReceiverParamsDto receiverParams, int startIndex)
            {
                await Task.Yield();
                if (episodeId > 0)
                    throw new IOException("archive read failed");
                yield break;
            }
        }

        [Fact]
        public async Task SocketNeedsWebSocketAndLtaUrl()
        {
            using (var http = new HttpClient())
            {
                var response = await http.GetAsync("http://127.0.0.1:5077/webapi/ws");
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            }

            using var socket = await _agent.ConnectAsync(withLtaUrl: false);
            Assert.Null(await AgentFixture.ReceiveAsync(socket));
            Assert.Equal(WebSocketCloseStatus.InvalidMessageType, socket.CloseStatus);
        }

        [Fact]
        public async Task KeepAliveIsAnsweredAndSilenceClosesTheConnection()
        {
            using var socket = await _agent.ConnectAsync();
            var request = Guid.NewGuid();
            await AgentFixture.SendCommandAsync(socket, new { requestId = request, commandType = 3 });
            var reply = await AgentFixture.ReceiveEnvelopeAsync(socket);
            Assert.Equal((request, CommandType.KeepAlive, MessageCode.OkWithEmptyBody), (reply.GetRequestId(), reply.GetCommandType(), reply.GetMessageCode()));

            // The same handler with a 300 ms interval instead of 60 s.
            var transport = new RecordingTransport();
            var handler = new KeepAliveHandler(transport, new ResponseFactory(), 300);
            await handler.SendAsync(JsonSerializer.Serialize(new { requestId = request, commandType = 3 }));
            Assert.True(transport.Closed.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(WebSocketCloseStatus.ProtocolError, transport.CloseStatus);
            Assert.Equal(new[] { MessageCode.OkWithEmptyBody, MessageCode.Error }, transport.Sent.Select(m => m.GetMessageCode()));
        }

        private class RecordingTransport : IWebSocketTransport
        {
            public readonly System.Collections.Concurrent.ConcurrentQueue<CommandEnvelope> Sent = new();
            public readonly ManualResetEventSlim Closed = new();
            public WebSocketCloseStatus CloseStatus;

            public Task SendMessageAsync(CommandEnvelope message)
            {
                Sent.Enqueue(message);
                return Task.CompletedTask;
            }

            public Task SendBinaryAsync(byte[] data) => Task.CompletedTask;

            public Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription)
            {
                CloseStatus = closeStatus;
                Closed.Set();
                return Task.CompletedTask;
            }
        }

        [Fact]
        public void FrameWireFormatRoundTripsAndRejectsForeignData()
        {
            var frame = MakeFrame(3);
            var requestId = Guid.NewGuid();
            var bytes = FrameSerializer.Serialize(frame, requestId);
            Assert.Equal(FrameSerializer.Header, bytes.Take(4));

            var (id, back) = FrameSerializer.Deserialize(bytes);
            Assert.Equal(requestId, id);
            AssertSameFrame(frame, back);

            bytes[0] = 0;
            Assert.ThrowsAny<Exception>(() => FrameSerializer.Deserialize(bytes));
            // The allow-list binder refuses a type that is neither trusted nor listed.
            var foreign = BinarySerializer.SerializeToBytes(new NotTrusted());
            var refused = Assert.ThrowsAny<Exception>(() => BinarySerializer.DeserializeFromBytes(foreign));
            Assert.IsType<CommonTools.InsecureTypeDetectedException>(refused.InnerException);
        }

        [Serializable]
        public class NotTrusted
        {
            public int Value = 1;
        }

        [Fact]
        public void InstallRunsScCreateAndStart()
        {
            // A recording "SC" on PATH stands in for the Windows service tool.
            var dir = Directory.CreateTempSubdirectory().FullName;
            var log = Path.Combine(dir, "calls");
            var sc = Path.Combine(dir, "SC");
            File.WriteAllText(sc, $"#!/bin/sh\necho \"$@\" >> {log}\n");
            File.SetUnixFileMode(sc, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                new ServiceInstaller().Run(new[] { "-i" });
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            var calls = File.ReadAllLines(log);
            var exe = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName + ".exe";
            Assert.Equal(new[] { $"create PriroLor binpath= {exe} start= auto", "start PriroLor" }, calls);
        }
    }
}
