using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace ServerCore
{
    /// <summary>
    /// The HTTP response of one request: status, headers and the body stream. The headers go out
    /// before the first body byte (see HeadersSent); the network layer reads them from here.
    /// </summary>
    public class ResponseWrapper
    {
        private readonly Stream output;
        private readonly HeaderWritingStream body;
        private bool completed;

        public ResponseWrapper(Stream output)
        {
            this.output = output;
            body = new HeaderWritingStream(this, output);
            Headers = new NameValueCollection();
            StatusCode = 200;
            KeepAlive = true;
            ContentLength64 = -1;
        }

        public int StatusCode { get; set; }
        public string ContentType { get; set; }
        public Encoding ContentEncoding { get; set; }
        public long ContentLength64 { get; set; }
        public bool SendChunked { get; set; }
        public bool KeepAlive { get; set; }
        public NameValueCollection Headers { get; }
        public bool HeadersSent { get; private set; }
        public Stream OutputStream => body;
        public bool IsCompleted => completed;

        public void AddHeader(string name, string value) => Headers[name] = value;
        public void SetHeader(string name, string value) => Headers[name] = value;
        public NameValueCollection GetHeaders() => Headers;
        public void SetStatusCode(HttpStatusCode code) => StatusCode = (int)code;
        public void SetStatusCode(int code) => StatusCode = code;
        public void SetContentType(string contentType) => ContentType = contentType;
        public void SetContentEncoding(Encoding encoding) => ContentEncoding = encoding;
        public void SetContentLength(long length) => ContentLength64 = length;
        public void SetContentLength64(long length) => ContentLength64 = length;
        public void SetSendChunked(bool chunked) => SendChunked = chunked;
        public void SetKeepAlive(bool keepAlive) => KeepAlive = keepAlive;
        public Stream GetOutputStream() => body;
        public Stream GetResponseStream() => body;

        public void UseChunkedResponse(bool chunked) => SendChunked = chunked;
        public void SetCloseAfterResponse(bool close) => KeepAlive = !close;
        public void SetHeaderValue(string name, string value) => Headers[name] = value;

        /// <summary>Allows any origin, method and header (CORS).</summary>
        public void SetEnableCors(bool enable)
        {
            if (!enable)
                return;
            Headers["Access-Control-Allow-Origin"] = "*";
            Headers["Access-Control-Allow-Methods"] = "*";
            Headers["Access-Control-Allow-Headers"] = "*";
        }

        /// <summary>The body's content type (e.g. application/json), UTF-8.</summary>
        public void SetResponseFormat(string contentType)
        {
            ContentType = contentType;
            ContentEncoding = Encoding.UTF8;
        }
        public void SendChunkedInternal(bool chunked) => SendChunked = chunked;
        public void SetHeaderIn(bool keepAlive) => KeepAlive = keepAlive;
        public void AddHeaders(string name, string value) => Headers[name] = value;

        /// <summary>The status line and headers as they go on the wire.</summary>
        public string BuildHeader()
        {
            var sb = new StringBuilder();
            sb.Append("HTTP/1.1 ").Append(StatusCode).Append(' ').Append(((HttpStatusCode)StatusCode).ToString()).Append("\r\n");
            if (ContentType != null)
                sb.Append("Content-Type: ").Append(ContentType).Append("\r\n");
            if (SendChunked)
                sb.Append("Transfer-Encoding: chunked\r\n");
            else if (ContentLength64 >= 0)
                sb.Append("Content-Length: ").Append(ContentLength64).Append("\r\n");
            if (!KeepAlive)
                sb.Append("Connection: close\r\n");
            foreach (string key in Headers.AllKeys)
                sb.Append(key).Append(": ").Append(Headers[key]).Append("\r\n");
            sb.Append("\r\n");
            return sb.ToString();
        }

        public void Redirect(string url)
        {
            StatusCode = (int)HttpStatusCode.Redirect;
            Headers["Location"] = url;
        }

        /// <summary>Sends the headers if no body was written, and flushes.</summary>
        public void Complete()
        {
            if (completed)
                return;
            completed = true;
            body.Close();
        }

        public void Close()
        {
            Complete();
        }

        internal void WriteHeaders()
        {
            if (HeadersSent)
                return;
            HeadersSent = true;
            if (ContentType != null && ContentEncoding != null && !ContentType.Contains("charset"))
                ContentType += "; charset=" + ContentEncoding.WebName;
            var bytes = Encoding.ASCII.GetBytes(BuildHeader());
            output.Write(bytes, 0, bytes.Length);
        }

        private sealed class HeaderWritingStream : Stream
        {
            private readonly ResponseWrapper owner;
            private readonly Stream inner;
            private bool closed;

            public HeaderWritingStream(ResponseWrapper owner, Stream inner)
            {
                this.owner = owner;
                this.inner = inner;
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => !closed;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { owner.WriteHeaders(); inner.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();

            public override void Write(byte[] buffer, int offset, int count)
            {
                if (closed)
                    throw new ObjectDisposedException("response");
                owner.WriteHeaders();
                if (count == 0)
                    return;
                if (owner.SendChunked)
                {
                    var head = Encoding.ASCII.GetBytes(count.ToString("X") + "\r\n");
                    inner.Write(head, 0, head.Length);
                    inner.Write(buffer, offset, count);
                    inner.Write(CrLf, 0, 2);
                }
                else
                {
                    inner.Write(buffer, offset, count);
                }
            }

            private static readonly byte[] CrLf = { 13, 10 };

            public override void Close()
            {
                if (closed)
                    return;
                owner.WriteHeaders();
                if (owner.SendChunked)
                {
                    var end = Encoding.ASCII.GetBytes("0\r\n\r\n");
                    inner.Write(end, 0, end.Length);
                }
                inner.Flush();
                closed = true;
            }
        }
    }
}
