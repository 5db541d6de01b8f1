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
using System.IO;

namespace ServerCore
{
    /// <summary>
    /// A streamed response body (frames, pieces): Write reports false once the client is gone, so the
    /// sender stops; the send timeout is the time one write may take.
    /// </summary>
    public class ResponseStream : IDisposable
    {
        private readonly Stream output;
        private readonly int sendTimeoutMs;
        private bool broken;

        public ResponseStream(Stream output, int sendTimeoutMs)
        {
            this.output = output;
            this.sendTimeoutMs = sendTimeoutMs;
            if (output.CanTimeout)
                output.WriteTimeout = sendTimeoutMs;
        }

        public Stream OutputStream => output;

        public long GetSendTimeout() => sendTimeoutMs;

        public bool Write(byte[] data, int offset, int count, bool flush)
        {
            if (broken)
                return false;
            try
            {
                output.Write(data, offset, count);
                if (flush)
                    output.Flush();
                return true;
            }
            catch (IOException)
            {
                broken = true;
                return false;
            }
            catch (ObjectDisposedException)
            {
                broken = true;
                return false;
            }
        }

        public void Dispose()
        {
            if (!broken)
            {
                try { output.Flush(); }
                catch (IOException) { }
            }
        }
    }
}
