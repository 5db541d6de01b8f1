// Stand-in IP camera (real cameras are devices that can't be had here). On loopback it serves:
// RTSP with RTP/H.264 over TCP interleaved (Basic or Digest auth when credentials are set), HTTP
// MJPEG (multipart/x-mixed-replace), CGI PTZ calls (recorded), sound posted to its speaker (recorded), an MP4 archive file, a UPnP device
// description with SSDP answers, and a Modbus TCP I/O module (coils and discrete inputs).
// Its pictures come from the caller (an H.264 Annex-B stream and JPEG pictures made by a test).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace IpCamera
{
    public sealed class StandInCamera : IDisposable
    {
        private readonly List<byte[]> h264Units;
        private readonly List<byte[]> jpegFrames;
        private readonly TcpListener rtspListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly TcpListener httpListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly TcpListener modbusListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<Thread> threads = new List<Thread>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly string nonce = Guid.NewGuid().ToString("N");
        private UdpClient ssdp;
        private volatile bool stopped;

        /// <param name="h264AnnexB">The H.264 stream (Annex-B) the RTSP track plays, in a loop.</param>
        /// <param name="jpegStream">JPEG pictures one after another (as ffmpeg's mjpeg muxer writes them).</param>
        public StandInCamera(byte[] h264AnnexB, byte[] jpegStream, string login = null, string password = null)
        {
            h264Units = SplitAnnexB(h264AnnexB ?? new byte[0]);
            jpegFrames = SplitJpegs(jpegStream ?? new byte[0]);
            Login = login;
            Password = password;
            FramesPerSecond = 25;
            rtspListener.Start();
            httpListener.Start();
            modbusListener.Start();
            Start(() => Accept(rtspListener, ServeRtsp));
            Start(() => Accept(httpListener, ServeHttp));
            Start(() => Accept(modbusListener, ServeModbus));
        }

        public string Login { get; }

        public string Password { get; }

        public int FramesPerSecond { get; set; }

        /// <summary>The MP4 file served at /archive/{name}.</summary>
        public Dictionary<string, byte[]> ArchiveFiles { get; } = new Dictionary<string, byte[]>();

        public int RtspPort => ((IPEndPoint)rtspListener.LocalEndpoint).Port;

        public int HttpPort => ((IPEndPoint)httpListener.LocalEndpoint).Port;

        public int ModbusPort => ((IPEndPoint)modbusListener.LocalEndpoint).Port;

        /// <summary>The named PTZ positions, by number, the preset list answers with.</summary>
        public SortedDictionary<int, string> Presets { get; } = new SortedDictionary<int, string>();

        /// <summary>The PTZ CGI calls received, as their query strings.</summary>
        public List<string> PtzCalls { get; } = new List<string>();

        /// <summary>The sound posted to the speaker (/cgi-bin/audio.cgi): content type and bytes of each post.</summary>
        public List<KeyValuePair<string, byte[]>> SoundReceived { get; } = new List<KeyValuePair<string, byte[]>>();

        /// <summary>The RTSP methods received, in order.</summary>
        public List<string> RtspMethods { get; } = new List<string>();

        /// <summary>Number of RTP packets sent.</summary>
        public int RtpPacketsSent;

        public bool[] Coils { get; } = new bool[16];

        public bool[] DiscreteInputs { get; } = new bool[16];

        /// <summary>Answers SSDP searches (M-SEARCH) with this camera's description URL.</summary>
        public void StartSsdp()
        {
            ssdp = new UdpClient();
            ssdp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            ssdp.Client.Bind(new IPEndPoint(IPAddress.Any, 1900));
            ssdp.JoinMulticastGroup(IPAddress.Parse("239.255.255.250"));
            Start(ServeSsdp);
        }

        private void Start(ThreadStart body)
        {
            Thread thread = new Thread(body) { IsBackground = true, Name = "StandInCamera" };
            lock (threads)
            {
                threads.Add(thread);
            }

            thread.Start();
        }

        private void Accept(TcpListener listener, Action<TcpClient> serve)
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                lock (clients)
                {
                    clients.Add(client);
                }

                Start(() =>
                {
                    try
                    {
                        serve(client);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        client.Close();
                    }
                });
            }
        }

        #region RTSP

        private void ServeRtsp(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            Thread player = null;
            bool playing = false;
            while (!stopped)
            {
                string request = ReadRtspRequest(stream);
                if (request == null)
                {
                    break;
                }

                string[] lines = request.Split(new[] { "\r\n" }, StringSplitOptions.None);
                string[] start = lines[0].Split(' ');
                string method = start[0];
                string url = start.Length > 1 ? start[1] : string.Empty;
                string cseq = Header(lines, "CSeq") ?? "0";
                lock (RtspMethods)
                {
                    RtspMethods.Add(method);
                }

                if (method != "OPTIONS" && !Authorized(Header(lines, "Authorization"), method, url))
                {
                    Write(stream, "RTSP/1.0 401 Unauthorized\r\nCSeq: " + cseq + "\r\nWWW-Authenticate: Digest realm=\"StandIn\", nonce=\"" + nonce + "\"\r\n\r\n");
                    continue;
                }

                switch (method)
                {
                    case "OPTIONS":
                        Write(stream, "RTSP/1.0 200 OK\r\nCSeq: " + cseq + "\r\nPublic: OPTIONS, DESCRIBE, SETUP, PLAY, TEARDOWN, GET_PARAMETER\r\n\r\n");
                        break;
                    case "DESCRIBE":
                        string sdp = BuildSdp();
                        string baseUrl = url.EndsWith("/") ? url : url + "/";
                        Write(stream, "RTSP/1.0 200 OK\r\nCSeq: " + cseq + "\r\nContent-Base: " + baseUrl + "\r\nContent-Type: application/sdp\r\nContent-Length: " + Encoding.ASCII.GetByteCount(sdp) + "\r\n\r\n" + sdp);
                        break;
                    case "SETUP":
                        Write(stream, "RTSP/1.0 200 OK\r\nCSeq: " + cseq + "\r\nTransport: RTP/AVP/TCP;unicast;interleaved=0-1\r\nSession: 12345678;timeout=60\r\n\r\n");
                        break;
                    case "PLAY":
                        Write(stream, "RTSP/1.0 200 OK\r\nCSeq: " + cseq + "\r\nSession: 12345678\r\nRange: npt=0.000-\r\n\r\n");
                        if (!playing)
                        {
                            playing = true;
                            player = new Thread(() => Play(stream)) { IsBackground = true, Name = "StandInCameraRtp" };
                            player.Start();
                        }

                        break;
                    case "TEARDOWN":
                        Write(stream, "RTSP/1.0 200 OK\r\nCSeq: " + cseq + "\r\nSession: 12345678\r\n\r\n");
                        return;
                    default:
                        Write(stream, "RTSP/1.0 200 OK\r\nCSeq: " + cseq + "\r\nSession: 12345678\r\n\r\n");
                        break;
                }
            }
        }

        private string BuildSdp()
        {
            byte[] sps = h264Units.FirstOrDefault(u => (u[0] & 0x1F) == 7);
            byte[] pps = h264Units.FirstOrDefault(u => (u[0] & 0x1F) == 8);
            string sprop = sps != null && pps != null ? ";sprop-parameter-sets=" + Convert.ToBase64String(sps) + "," + Convert.ToBase64String(pps) : string.Empty;
            return "v=0\r\no=- 1 1 IN IP4 127.0.0.1\r\ns=StandIn\r\nc=IN IP4 127.0.0.1\r\nt=0 0\r\nb=AS:500\r\n" +
                   "m=video 0 RTP/AVP 96\r\na=rtpmap:96 H264/90000\r\na=fmtp:96 packetization-mode=1" + sprop + "\r\na=control:trackID=1\r\n";
        }

        /// <summary>Sends the H.264 units as RTP (FU-A for large units) on interleaved channel 0, in a loop.</summary>
        private void Play(NetworkStream stream)
        {
            ushort sequence = 0;
            uint timestamp = 0;
            try
            {
                while (!stopped)
                {
                    for (int i = 0; i < h264Units.Count && !stopped; i++)
                    {
                        byte[] unit = h264Units[i];
                        int type = unit[0] & 0x1F;
                        bool endOfPicture = (type == 1 || type == 5) && (i + 1 == h264Units.Count || !IsSliceContinuation(h264Units[i + 1]));
                        SendUnit(stream, unit, endOfPicture, ref sequence, timestamp);
                        if (endOfPicture)
                        {
                            timestamp += (uint)(90000 / Math.Max(1, FramesPerSecond));
                            Thread.Sleep(1000 / Math.Max(1, FramesPerSecond));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool IsSliceContinuation(byte[] next)
        {
            int type = next[0] & 0x1F;
            return (type == 1 || type == 5) && next.Length > 1 && (next[1] & 0x80) == 0;
        }

        private void SendUnit(NetworkStream stream, byte[] unit, bool marker, ref ushort sequence, uint timestamp)
        {
            const int MaxPayload = 1400;
            if (unit.Length <= MaxPayload)
            {
                SendRtp(stream, unit, 0, unit.Length, null, marker, sequence++, timestamp);
                return;
            }

            byte indicator = (byte)((unit[0] & 0xE0) | 28);
            int offset = 1;
            while (offset < unit.Length)
            {
                int length = Math.Min(MaxPayload, unit.Length - offset);
                bool first = offset == 1;
                bool last = offset + length == unit.Length;
                byte header = (byte)((first ? 0x80 : 0) | (last ? 0x40 : 0) | (unit[0] & 0x1F));
                SendRtp(stream, unit, offset, length, new[] { indicator, header }, marker && last, sequence++, timestamp);
                offset += length;
            }
        }

        private void SendRtp(NetworkStream stream, byte[] data, int offset, int length, byte[] prefix, bool marker, ushort sequence, uint timestamp)
        {
            int prefixLength = prefix?.Length ?? 0;
            int packetLength = 12 + prefixLength + length;
            byte[] packet = new byte[4 + packetLength];
            packet[0] = (byte)'$';
            packet[1] = 0;
            packet[2] = (byte)(packetLength >> 8);
            packet[3] = (byte)packetLength;
            packet[4] = 0x80;
            packet[5] = (byte)((marker ? 0x80 : 0) | 96);
            packet[6] = (byte)(sequence >> 8);
            packet[7] = (byte)sequence;
            packet[8] = (byte)(timestamp >> 24);
            packet[9] = (byte)(timestamp >> 16);
            packet[10] = (byte)(timestamp >> 8);
            packet[11] = (byte)timestamp;
            packet[12] = 0x12;
            packet[13] = 0x34;
            packet[14] = 0x56;
            packet[15] = 0x78;
            if (prefix != null)
            {
                Buffer.BlockCopy(prefix, 0, packet, 16, prefixLength);
            }

            Buffer.BlockCopy(data, offset, packet, 16 + prefixLength, length);
            lock (stream)
            {
                stream.Write(packet, 0, packet.Length);
            }

            Interlocked.Increment(ref RtpPacketsSent);
        }

        /// <summary>Reads one RTSP request; interleaved RTCP frames from the client are skipped.</summary>
        private static string ReadRtspRequest(Stream stream, MemoryStream body = null)
        {
            StringBuilder text = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }

                if (b == '$' && text.Length == 0)
                {
                    stream.ReadByte();
                    int length = (stream.ReadByte() << 8) | stream.ReadByte();
                    for (int i = 0; i < length; i++)
                    {
                        stream.ReadByte();
                    }

                    continue;
                }

                text.Append((char)b);
                if (text.Length >= 4 && text.ToString(text.Length - 4, 4) == "\r\n\r\n")
                {
                    string request = text.ToString();
                    int contentLength = 0;
                    string value = Header(request.Split(new[] { "\r\n" }, StringSplitOptions.None), "Content-Length");
                    if (value != null)
                    {
                        contentLength = int.Parse(value, CultureInfo.InvariantCulture);
                    }

                    for (int i = 0; i < contentLength; i++)
                    {
                        int read = stream.ReadByte();
                        if (read >= 0)
                        {
                            body?.WriteByte((byte)read);
                        }
                    }

                    return request.TrimEnd();
                }
            }
        }

        private bool Authorized(string authorization, string method, string uri)
        {
            if (string.IsNullOrEmpty(Login))
            {
                return true;
            }

            if (authorization == null)
            {
                return false;
            }

            if (authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())) == Login + ":" + Password;
            }

            if (!authorization.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            Dictionary<string, string> values = authorization.Substring(7).Split(',')
                .Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim().Trim('"'));
            if (!values.TryGetValue("response", out string response) || !values.TryGetValue("uri", out string digestUri))
            {
                return false;
            }

            string ha1 = Md5(Login + ":StandIn:" + Password);
            string ha2 = Md5(method + ":" + digestUri);
            string expected = values.TryGetValue("qop", out string qop)
                ? Md5(ha1 + ":" + nonce + ":" + values["nc"] + ":" + values["cnonce"] + ":" + qop + ":" + ha2)
                : Md5(ha1 + ":" + nonce + ":" + ha2);
            return values.TryGetValue("username", out string user) && user == Login && expected == response;
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
            }
        }

        #endregion

        #region HTTP

        private void ServeHttp(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            MemoryStream body = new MemoryStream();
            string request = ReadRtspRequest(stream, body);
            if (request == null)
            {
                return;
            }

            string[] lines = request.Split(new[] { "\r\n" }, StringSplitOptions.None);
            string target = lines[0].Split(' ')[1];
            string path = target.Split('?')[0];
            string query = target.Contains("?") ? target.Substring(target.IndexOf('?') + 1) : string.Empty;
            if (!string.IsNullOrEmpty(Login) && !Authorized(Header(lines, "Authorization"), lines[0].Split(' ')[0], target))
            {
                Write(stream, "HTTP/1.1 401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"StandIn\"\r\nContent-Length: 0\r\n\r\n");
                return;
            }

            if (path == "/mjpeg")
            {
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=frame\r\nConnection: close\r\n\r\n");
                while (!stopped && jpegFrames.Count > 0)
                {
                    foreach (byte[] jpeg in jpegFrames)
                    {
                        Write(stream, "--frame\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                        stream.Write(jpeg, 0, jpeg.Length);
                        Write(stream, "\r\n");
                        Thread.Sleep(1000 / Math.Max(1, FramesPerSecond));
                    }
                }

                return;
            }

            if (path.StartsWith("/cgi-bin/ptz", StringComparison.Ordinal))
            {
                lock (PtzCalls)
                {
                    PtzCalls.Add(Uri.UnescapeDataString(query));
                }

                string answer = query == "query=presetlist"
                    ? string.Join("\r\n", Presets.Select(p => p.Key + "=" + p.Value))
                    : "OK";
                Reply(stream, "text/plain", Encoding.ASCII.GetBytes(answer));
                return;
            }

            if (path == "/cgi-bin/audio.cgi")
            {
                lock (SoundReceived)
                {
                    SoundReceived.Add(new KeyValuePair<string, byte[]>(Header(lines, "Content-Type"), body.ToArray()));
                }

                Reply(stream, "text/plain", Encoding.ASCII.GetBytes("OK"));
                return;
            }

            if (path.StartsWith("/archive/", StringComparison.Ordinal) && ArchiveFiles.TryGetValue(path.Substring(9), out byte[] file))
            {
                Reply(stream, "video/mp4", file);
                return;
            }

            if (path == "/description.xml")
            {
                string xml = "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device>" +
                             "<deviceType>urn:schemas-upnp-org:device:Basic:1</deviceType><friendlyName>Stand-in camera</friendlyName>" +
                             "<manufacturer>StandIn</manufacturer><modelName>IPC-1</modelName><modelNumber>1</modelNumber>" +
                             "<modelDescription>IP camera</modelDescription></device></root>";
                Reply(stream, "text/xml", Encoding.UTF8.GetBytes(xml));
                return;
            }

            Write(stream, "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n\r\n");
        }

        private static void Reply(Stream stream, string contentType, byte[] body)
        {
            Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(body, 0, body.Length);
        }

        #endregion

        #region SSDP

        private void ServeSsdp()
        {
            while (!stopped)
            {
                try
                {
                    IPEndPoint from = null;
                    string message = Encoding.UTF8.GetString(ssdp.Receive(ref from));
                    if (!message.StartsWith("M-SEARCH", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    string answer = "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nST: upnp:rootdevice\r\nUSN: uuid:standin-camera::upnp:rootdevice\r\n" +
                                    "LOCATION: http://127.0.0.1:" + HttpPort + "/description.xml\r\nEXT:\r\n\r\n";
                    byte[] data = Encoding.ASCII.GetBytes(answer);
                    using (UdpClient reply = new UdpClient())
                    {
                        reply.Send(data, data.Length, from);
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        #endregion

        #region Modbus

        /// <summary>Modbus TCP: read coils (1), read discrete inputs (2), write single coil (5).</summary>
        private void ServeModbus(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] header = new byte[7];
            while (!stopped)
            {
                if (!ReadExactly(stream, header, 7))
                {
                    return;
                }

                int length = (header[4] << 8) | header[5];
                byte[] pdu = new byte[length - 1];
                if (!ReadExactly(stream, pdu, pdu.Length))
                {
                    return;
                }

                byte[] answer;
                int function = pdu[0];
                int address = (pdu[1] << 8) | pdu[2];
                int value = (pdu[3] << 8) | pdu[4];
                if (function == 1 || function == 2)
                {
                    bool[] bits = function == 1 ? Coils : DiscreteInputs;
                    int bytes = (value + 7) / 8;
                    answer = new byte[2 + bytes];
                    answer[0] = (byte)function;
                    answer[1] = (byte)bytes;
                    lock (bits)
                    {
                        for (int i = 0; i < value; i++)
                        {
                            if (address + i < bits.Length && bits[address + i])
                            {
                                answer[2 + i / 8] |= (byte)(1 << (i % 8));
                            }
                        }
                    }
                }
                else if (function == 5)
                {
                    lock (Coils)
                    {
                        if (address < Coils.Length)
                        {
                            Coils[address] = value == 0xFF00;
                        }
                    }

                    answer = pdu.Take(5).ToArray();
                }
                else
                {
                    answer = new byte[] { (byte)(function | 0x80), 1 };
                }

                byte[] frame = new byte[7 + answer.Length];
                Buffer.BlockCopy(header, 0, frame, 0, 4);
                frame[4] = (byte)((answer.Length + 1) >> 8);
                frame[5] = (byte)(answer.Length + 1);
                frame[6] = header[6];
                Buffer.BlockCopy(answer, 0, frame, 7, answer.Length);
                stream.Write(frame, 0, frame.Length);
            }
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return false;
                }

                read += n;
            }

            return true;
        }

        #endregion

        private static string Header(string[] lines, string name)
        {
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(colon + 1).Trim();
                }
            }

            return null;
        }

        private static void Write(Stream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            lock (stream)
            {
                stream.Write(data, 0, data.Length);
            }
        }

        /// <summary>The NAL units of an Annex-B stream, without start codes.</summary>
        public static List<byte[]> SplitAnnexB(byte[] data)
        {
            List<int> starts = new List<int>();
            for (int i = 0; i + 3 <= data.Length; i++)
            {
                if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1)
                {
                    starts.Add(i + 3);
                    i += 2;
                }
            }

            List<byte[]> units = new List<byte[]>();
            for (int n = 0; n < starts.Count; n++)
            {
                int end = n + 1 < starts.Count ? starts[n + 1] - 3 : data.Length;
                while (end > starts[n] && data[end - 1] == 0)
                {
                    end--;
                }

                if (end > starts[n])
                {
                    units.Add(data.Skip(starts[n]).Take(end - starts[n]).ToArray());
                }
            }

            return units;
        }

        /// <summary>The JPEG pictures of a stream of them (SOI to EOI).</summary>
        public static List<byte[]> SplitJpegs(byte[] data)
        {
            List<byte[]> frames = new List<byte[]>();
            int start = -1;
            for (int i = 0; i + 1 < data.Length; i++)
            {
                if (data[i] == 0xFF && data[i + 1] == 0xD8 && start < 0)
                {
                    start = i;
                }
                else if (data[i] == 0xFF && data[i + 1] == 0xD9 && start >= 0)
                {
                    frames.Add(data.Skip(start).Take(i + 2 - start).ToArray());
                    start = -1;
                    i++;
                }
            }

            return frames;
        }

        public void Dispose()
        {
            stopped = true;
            rtspListener.Stop();
            httpListener.Stop();
            modbusListener.Stop();
            ssdp?.Close();
            lock (clients)
            {
                foreach (TcpClient client in clients)
                {
                    client.Close();
                }
            }
        }
    }
}
