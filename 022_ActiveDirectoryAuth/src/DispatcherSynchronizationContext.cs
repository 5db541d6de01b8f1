/*
 * Adapts SynchronizationContext to an ActionQueueRunner, so context-based callbacks such as await
 * continuations land on the runner's single queue thread. Post queues the callback and returns at
 * once. Send queues it and blocks until the runner has run it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using JetBrains.Annotations;

namespace ActiveDirectoryAuth
{
    internal sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        [NotNull]
        private ActionQueueRunner _actionDispatcher;

        static DispatcherSynchronizationContext()
        {
            ExecutionContextHelper.DefinePropertyAttributes(typeof(DispatcherSynchronizationContext), Common.NetCore.Debian.ExecutionContext.SynchronizationContextProperties.Standard);
        }

        public DispatcherSynchronizationContext([NotNull] ActionQueueRunner actionDispatcher)
        {
            ActionDispatcher = actionDispatcher;
        }

        [NotNull]
        internal ActionQueueRunner ActionDispatcher
        {
            get { return _actionDispatcher; }
            set { _actionDispatcher = value; }
        }

        public override SynchronizationContext CreateCopy()
        {
            // The copy shares the same runner, so work posted through it reaches the same queue.
            return new DispatcherSynchronizationContext(ActionDispatcher);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            ActionDispatcher.Enqueue(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            // The caller must be a thread other than the runner's own, because the wait below
            // blocks the only thread that can run the queued item.
            using (ManualResetEvent mre = new ManualResetEvent(false))
            {
                Exception error = null;
                ActionDispatcher.Enqueue(() =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        mre.Set();
                    }
                });

                mre.WaitOne();
                if (error != null)
                {
                    // Rethrows the callback's exception on the calling thread, keeping its
                    // original stack trace.
                    ExceptionDispatchInfo.Capture(error).Throw();
                }
            }
        }
    }
}
