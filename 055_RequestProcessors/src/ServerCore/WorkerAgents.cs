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
using System.Threading;

namespace ServerCore
{
    /// <summary>
    /// A named worker thread: Start runs one pass (DoWork) after another until Stop. A pass must pause
    /// by itself when it has nothing to do. By default one pass sends frames then steps the state
    /// machine; a worker overrides the one it needs.
    /// </summary>
    public abstract class WorkerAgentBase
    {
        private readonly int maxStackSize;
        private readonly bool isBackground;
        private Thread thread;
        private volatile bool stopping;

        protected WorkerAgentBase(string name, bool isBackground)
            : this(name, 0, isBackground)
        {
        }

        protected WorkerAgentBase(string name, int maxStackSize, bool isBackground)
        {
            ObjectName = name;
            this.maxStackSize = maxStackSize;
            this.isBackground = isBackground;
        }

        public string ObjectName { get; }

        public bool IsRunning => thread != null && thread.IsAlive;
        public bool IsActive => IsRunning;

        /// <summary>Raised when the worker has stopped (Stop), and when a pass failed and the worker gave up.</summary>
        public event EventHandler Stopped;
        public event EventHandler Failed;
        /// <summary>Raised by a worker that receives frames, for each frame it takes in.</summary>
        public event EventHandler FrameReceived;

        public void AddStoppedHandler(EventHandler handler) => Stopped += handler;
        public void AddFailedHandler(EventHandler handler) => Failed += handler;

        protected void OnFrameReceived() => FrameReceived?.Invoke(this, EventArgs.Empty);

        /// <summary>How many passes in a row may fail before the worker gives up (0: never).</summary>
        protected int MaxFailedPasses { get; set; }

        protected bool IsStopping => stopping;

        public virtual void Start()
        {
            if (IsRunning)
                return;
            stopping = false;
            thread = new Thread(Loop, maxStackSize) { IsBackground = isBackground, Name = ObjectName };
            thread.Start();
        }

        public virtual void Stop()
        {
            stopping = true;
            var t = thread;
            if (t != null && t != Thread.CurrentThread)
                t.Join(5000);
            thread = null;
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private void Loop()
        {
            int failedPasses = 0;
            while (!stopping)
            {
                try
                {
                    DoWork();
                    failedPasses = 0;
                }
                catch (Exception ex)
                {
                    LoggerFactory.LogError(ex, ObjectName + ": worker pass failed");
                    if (MaxFailedPasses > 0 && ++failedPasses >= MaxFailedPasses)
                    {
                        stopping = true;
                        Failed?.Invoke(this, EventArgs.Empty);
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
        }

        protected virtual void DoWork()
        {
            SendFrames();
            ProcessState();
        }

        protected virtual void SendFrames()
        {
        }

        protected virtual void ProcessState()
        {
        }
    }

    /// <summary>Marks a service the host keeps running in the background (registered as such).</summary>
    public abstract class BackgroundServiceBase
    {
    }

    /// <summary>Marks a server component the host creates at start and keeps for its whole life.</summary>
    public abstract class ServerComponentBase
    {
    }

    /// <summary>How the host treats a service that fails.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ServiceModeAttribute : Attribute
    {
        public enum Mode
        {
            Recoverable,
            Unrecoverable
        }

        public ServiceModeAttribute(Mode mode)
        {
            ServiceMode = mode;
        }

        public Mode ServiceMode { get; }
    }

    /// <summary>Load of the client connections: the playback controls read it to slow down or stop.</summary>
    public interface ConnectionLoadMonitor
    {
        Gardalor.ClientServer.WebSockets.ConnectionOverloadStatus GetOverloadStatus();
        Gardalor.ClientServer.WebSockets.ConnectionOverloadStatus GetConnectionStatus();
        /// <summary>Load ratio: queued messages to acknowledged ones (1 is normal, at most 10).</summary>
        double Speed { get; }
        double GetLoadRatio();
    }
}
