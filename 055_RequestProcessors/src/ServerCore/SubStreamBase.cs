using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using System;
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>
    /// One sub-stream of a camera connection: Start runs RunUntilCancelled on its own thread once the stream
    /// IsReady; Stop cancels it and cleans up.
    /// </summary>
    public abstract class SubStreamBase : IDisposable
    {
        private CancellationTokenSource cancellation;
        private Thread thread;

        protected SubStreamBase(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
        {
            ConnectionParameters = connectionParameters;
            SubStreamParameters = subStreamParameters;
        }

        public ConnectionParameters ConnectionParameters { get; }
        public SubStreamParameters SubStreamParameters { get; }
        public string Status => GetStatusMessage();

        protected abstract bool IsReady();
        protected abstract void CleanUp();
        protected abstract void RunUntilCancelled(CancellationToken token);
        protected abstract string GetStatusMessage();

        public bool Start()
        {
            if (thread != null || !IsReady())
                return false;
            cancellation = new CancellationTokenSource();
            var token = cancellation.Token;
            thread = new Thread(() => RunUntilCancelled(token)) { IsBackground = true };
            thread.Start();
            return true;
        }

        public void Stop()
        {
            if (thread == null)
                return;
            cancellation.Cancel();
            thread.Join(5000);
            thread = null;
            CleanUp();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
