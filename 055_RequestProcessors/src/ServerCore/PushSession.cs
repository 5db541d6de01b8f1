using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Gardalor.ClientServer;
using Gardalor.RealTimeFrameProviding;
using Newtonsoft.Json;

namespace ServerCore
{
    /// <summary>
    /// A push channel's link to a push server (the camera side connects out): messages of
    /// [kind byte][4-byte big-endian length][payload]; kind 0 is text, 1 JSON, 2 a binary frame
    /// (FrameWrapperSerializer's form).
    /// An ack is the text "ok".
    /// </summary>
    public class PushSession : IDisposable
    {
        private const byte Text = 0;
        private const byte Json = 1;
        private const byte Binary = 2;

        private TcpClient client;
        private Stream stream;

        public void Connect(string host, int port)
        {
            Close();
            client = new TcpClient();
            client.Connect(host, port);
            stream = client.GetStream();
        }

        private Guid channelId;

        public void SendChannelId(Guid channelId) => Write(Text, Encoding.UTF8.GetBytes((this.channelId = channelId).ToString()));

        public void SendCredentials(string login, string password) =>
            Write(Json, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { login, password })));

        public void SendState(ConnectionState state) => Write(Text, Encoding.UTF8.GetBytes(state.ToString()));

        public void Send(Guid id) => Write(Text, Encoding.UTF8.GetBytes(id.ToString()));

        /// <summary>The frame with its bytes (a wrapper alone serializes without them) and the channel's id.</summary>
        public void Send(RawFrameWrapper frame) => Write(Binary, RequestProcessors.FrameWrapperSerializer.Serialize(frame, channelId));

        public void Send(object value) => Write(Json, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));

        /// <summary>The next text or JSON message.</summary>
        public string Read()
        {
            var kind = ReadExactly(1)[0];
            var header = ReadExactly(4);
            int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
            var payload = ReadExactly(length);
            if (kind == Binary)
                throw new InvalidDataException("A binary message where text was expected.");
            return Encoding.UTF8.GetString(payload);
        }

        public bool ReadAck() => string.Equals(Read(), "ok", StringComparison.OrdinalIgnoreCase);

        public void Close()
        {
            stream?.Dispose();
            client?.Close();
            stream = null;
            client = null;
        }

        public void Dispose() => Close();

        private void Write(byte kind, byte[] payload)
        {
            var header = new byte[] { kind, (byte)(payload.Length >> 24), (byte)(payload.Length >> 16), (byte)(payload.Length >> 8), (byte)payload.Length };
            stream.Write(header, 0, header.Length);
            stream.Write(payload, 0, payload.Length);
            stream.Flush();
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException("The push server closed the connection.");
                read += n;
            }
            return buffer;
        }
    }
}
